/*
 * Cube selection panel. Opening it also opens CubesManager. setLockState shows either the select
 * button or the lock button, depending on whether the player owns the cube CubesManager returns
 * for index -1. Selecting and closing both return to gameUI and close CubesManager, but only
 * selecting stores that cube ID on the player and saves.
 */
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;
namespace MagicCube
{
	public class CubeUI:BaseUI
	{
		public Button selectBtn;
		public Button closeBtn;
		public Button lockBtn;
        public Text desLable;
		void Start()
		{
            
			selectBtn.onClick.AddListener(()=>{
                PersistentSingleton<CommonSound>.Instance.PlayUIClickSound();
				onSelect();
			});
			closeBtn.onClick.AddListener(()=>{
                PersistentSingleton<CommonSound>.Instance.PlayUIClickSound();
				onClose();
			});
            // The lock button only plays a back sound and has no other action.
            lockBtn.onClick.AddListener(()=>{
                PersistentSingleton<CommonSound>.Instance.PlayUIBackSound();
            });
            lockBtn.gameObject.SetActive(false);
            selectBtn.gameObject.SetActive(true);
		}
        /// <summary>
        /// Hides BaseUI.open with new, so the scaling and CubesManager.open run only when the call
        /// goes through a CubeUI reference.
        /// </summary>
        public new void open()
        {
            base.open();
            PersistentSingleton<UIManager>.Instance.UIScaleTo(closeBtn.gameObject,0.5f);
            PersistentSingleton<CubesManager>.Instance.open();
        }
        /// <summary>
        /// Returns whether the player owns the cube at index -1 and toggles the two buttons so
        /// exactly one of them is visible.
        /// </summary>
        public bool setLockState(){
            int cubeId = PersistentSingleton<CubesManager>.Instance.getCubeIDByIndex(-1);
            bool has = PersistentSingleton<GameManager>.Instance.player.hasCube(cubeId);
            lockBtn.gameObject.SetActive(!has);
            selectBtn.gameObject.SetActive(has);
            PersistentSingleton<UIManager>.Instance.UIScaleTo(lockBtn.gameObject, 0.5f);
            PersistentSingleton<UIManager>.Instance.UIScaleTo(selectBtn.gameObject, 0.5f);
            return has;
        }

        public void setDes(string str)
        {
            desLable.text = str;
                PersistentSingleton<UIManager>.Instance.UIScaleTo(desLable.gameObject, 0.5f);
            
        }

        /// <summary>
        /// Closes this panel and opens gameUI before storing the cube ID, so the player's cube
        /// changes only after the UI switch.
        /// </summary>
        private void onSelect()
        {
            close();
            PersistentSingleton<UIManager>.Instance.gameUI.open();
            int cubeId = PersistentSingleton<CubesManager>.Instance.getCubeIDByIndex(-1);
            PersistentSingleton<GameManager>.Instance.player.setCubeID(cubeId);
            PersistentSingleton<GameManager>.Instance.saveData();
            PersistentSingleton<CubesManager>.Instance.close();
           
        }

        private void onClose()
        {
            close();
            PersistentSingleton<UIManager>.Instance.gameUI.open();
            PersistentSingleton<CubesManager>.Instance.close();

        }
	}
}
