/*
 * Integer codes for game phases: not started, playing, paused, over.
 */
namespace MagicCube {
    public class GameState {
        public static int UNSTART = 0;
        public static int GAMING = 1;
        public static int PAUSE = 2;
        public static int OVER = 3;
    }
}
