namespace MagicCube
{
    /// <summary>
    /// One entry a speed level. levelUP: cumulative falls that reach the next level, colorCount:
    /// colours dealt (at most 4), fallTime: seconds before the cluster drops by itself.
    /// </summary>
    public class CubeLevel
    {
        public static int[] levelUP = {10, 25, 45, 70, 100, 140, 190, 250};
        public static int[] colorCount = {3, 3, 4, 4, 4, 4, 4, 4};
        public static float[] fallTime = {6f, 5f, 4.5f, 4f, 3.5f, 3f, 2.5f, 2f};
    }
}
