/*
 * Rechecks GameManager's CanRewardDayGift about once per checkDuration seconds and shows sign only
 * while it returns true.
 */
using MoreMountains.Tools;
using UnityEngine;
namespace MagicCube
{
	public class CanGift:MonoBehaviour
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
            // The first check runs only after more than checkDuration seconds have built up, not
            // when the object is enabled.
            if (currentCheckTime > checkDuration)
            {
                sign.SetActive(PersistentSingleton<GameManager>.Instance.CanRewardDayGift());
                currentCheckTime = 0;
            }
        }
	}

}
