using UnityEngine;

namespace MagicCube
{
    /// <summary>
    /// The cube colours; a cube's cubeColor indexes this array.
    /// </summary>
    public class CubeColor
    {
        public static Color[] Colors = {Color.red, Color.yellow, Color.green, Color.blue};
    }
}
