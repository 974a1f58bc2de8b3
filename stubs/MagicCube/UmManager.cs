// Stand-in for the analytics service (Umeng): logs each event instead of sending it.
using MoreMountains.Tools;
using UnityEngine;

namespace MagicCube
{
    public class UmManager : PersistentSingleton<UmManager>
    {
        public void Pay(int money, int coin)
        {
            Debug.Log("UmManager: pay event, money " + money + ", coin " + coin);
        }
    }
}
