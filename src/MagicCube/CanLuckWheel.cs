using MoreMountains.Tools;
using UnityEngine;
namespace MagicCube
{
	public class CanLuckWheel:MonoBehaviour
	{
        public GameObject sign;
        public float checkDuration = 1.0f;
        private float currentCheckTime;

        void OnEnable()
        {
        }

        void Update()
        {
            currentCheckTime += Time.deltaTime;
            if (currentCheckTime > checkDuration)
            {
                // Same polling as the day-gift sign, but driven by GameManager's CanFreeLuck
                // result.
                sign.SetActive(PersistentSingleton<GameManager>.Instance.CanFreeLuck());
                // Resetting to zero drops the overshoot, so checks drift slightly later than every
                // checkDuration.
                currentCheckTime = 0;
            }
        }
	}
}
