/*
 * On each enable, waits until the end of that frame and then shows gachaSign only if
 * GachaManager's CanCacha check returns true.
 */
using UnityEngine;
using MoreMountains.Tools;
using System.Collections;
namespace MagicCube
{

	public class CanCacha:MonoBehaviour
	{
		public GameObject gachaSign;

		void OnEnable() {
			StartCoroutine(check());
		}

		IEnumerator check(){
			yield return new WaitForEndOfFrame();
			gachaSign.SetActive(PersistentSingleton<GachaManager>.Instance.CanCacha());
		}
	}
}
