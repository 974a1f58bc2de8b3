/*
 * Gives each kind of task target an int code, 1 to 24 with no gaps. The fields are static but not
 * readonly, so assigning one changes the code for every reader.
 */
namespace MagicCube.Data {
    /// <summary>
    /// What a task counts; 0 is none. Plain static ints, as GameState.
    /// </summary>
    public class TargetType {
        public static int rotateCube = 1;
        public static int rotateLeftOnly = 2;
        public static int rotateRightOnly = 3;
        public static int noRedRemove = 4;
        public static int noYellowRemove = 5;
        public static int noGreenRemove = 6;
        public static int noBlueRemove = 7;
        public static int noCubeRemove = 8;
        public static int fallCube = 9;
        public static int removeCube = 10;
        public static int totalGamesTimes = 11;
        public static int lastingTime = 12;
        public static int collecteCoin = 13;
        public static int remove6OneTime = 14;
        public static int combo = 15;
        public static int useRelive = 16;
        public static int share = 17;
        public static int scored = 18;
        public static int clearAll = 19;
        public static int remove8OneTime = 20;
        public static int removeRed = 21;
        public static int removeYellow = 22;
        public static int removeGreen = 23;
        public static int removeBlue = 24;
    }
}
