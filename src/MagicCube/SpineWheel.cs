using MoreMountains.Tools;
using UnityEngine;

namespace MagicCube
{
    /// <summary>
    /// The luck wheel: count equal segments, segment i centred i / count of a turn from the
    /// pointer.
    /// </summary>
    public class SpineWheel : MonoBehaviour
    {
        public int turns = 5;
        public float wheelTime = 4f;

        int count;
        int index;
        bool isWheel;
        float currentTime;
        float startAngle;
        float targetAngle;

        public void init(int count)
        {
            this.count = count;
        }

        /// <summary>
        /// Spins several turns, slowing down, to land on segment index after wheelTime seconds,
        /// then tells LuckManager.
        /// </summary>
        public void Wheel(int index)
        {
            this.index = index;
            startAngle = transform.localRotation.eulerAngles.z;
            targetAngle = turns * 360f + index * 360f / count;
            currentTime = 0f;
            isWheel = true;
        }

        void Update()
        {
            if (!isWheel)
                return;

            currentTime += Time.deltaTime;
            if (currentTime >= wheelTime)
            {
                currentTime = wheelTime;
                isWheel = false;
            }

            // Eases out: fast at first, stopping exactly on targetAngle.
            float t = currentTime / wheelTime;
            float angle = startAngle + (targetAngle - startAngle) * (1f - (1f - t) * (1f - t));
            transform.localRotation = Quaternion.Euler(0f, 0f, angle);

            if (!isWheel)
            {
                PersistentSingleton<LuckManager>.Instance.OnWheelEnd(index);
            }
        }
    }
}
