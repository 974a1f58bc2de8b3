using UnityEngine;

namespace MagicCube
{
    public class Cube : MonoBehaviour
    {
        /// <summary>
        /// Index into CubeColor.Colors.
        /// </summary>
        public int cubeColor;

        int powerID = -1;
        float standTime;

        public void setColor(int c)
        {
            cubeColor = c;
        }

        /// <summary>
        /// Takes the cell at once; the cube then moves to it over time seconds.
        /// </summary>
        public void setGrid(Grid grid, float time)
        {
            grid.cube = this;
            standTime = Time.time + time;
            iTween.MoveTo(gameObject, grid.transform.position, time);
        }

        public bool isStand()
        {
            return Time.time >= standTime;
        }

        /// <summary>
        /// The effect rides on the cube and goes with it; the cube now carries a coin.
        /// </summary>
        public void setPower(GameObject effect)
        {
            effect.transform.parent = transform;
            effect.transform.localPosition = Vector3.zero;
            powerID = PowerID.ADD_GOLD;
        }

        public int getPowerID()
        {
            return powerID;
        }
    }
}
