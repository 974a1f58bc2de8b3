/*
 * Numbers the four powers 0 to 3; the fields are static but not readonly.
 */
namespace MagicCube
{
    public class PowerID
    {
        public static int ADD_GOLD = 0;
        public static int GREEN_KILL = 1;
        public static int RED_KILL = 2;
        public static int TIME_STOP = 3;
    }
}
