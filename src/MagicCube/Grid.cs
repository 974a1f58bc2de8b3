using UnityEngine;

namespace MagicCube
{
    /// <summary>
    /// One cell of the well; cube is the cube that has taken it, null when empty.
    /// </summary>
    public class Grid : MonoBehaviour
    {
        public Cube cube;
    }
}
