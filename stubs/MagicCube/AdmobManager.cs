// Stand-in for the ad service (AdMob): no ads; each call logs what the service would be asked.
using MoreMountains.Tools;
using UnityEngine;

namespace MagicCube
{
    public class AdmobManager : PersistentSingleton<AdmobManager>
    {
        /// <summary>Always false: no video plays without an ad service.</summary>
        public bool isPlayingVedio = false;

        public void LoadReliveVideo()
        {
            Debug.Log("AdmobManager: load a rewarded video (no ad service)");
        }

        /// <summary>False: no ad service, so no video is ever ready.</summary>
        public bool isRewardedVideoReady()
        {
            Debug.Log("AdmobManager: is a rewarded video ready? no (no ad service)");
            return false;
        }

        public void ShowFull()
        {
            Debug.Log("AdmobManager: show a full-screen ad (no ad service)");
        }

        public void RemoveBanner()
        {
            Debug.Log("AdmobManager: remove the banner (no ad service)");
        }
    }
}
