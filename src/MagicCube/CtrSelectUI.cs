/*
 * Control-scheme picker. Each button plays a click sound, hides the panel and stores the choice in
 * the settings. It then switches the level UI between D-pad and touch, starts the game and saves
 * the settings.
 */
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;
namespace MagicCube
{
	public class CtrSelectUI:BaseUI
	{
		public Button touchBtn;
		public Button dpadBtn;

		void Start(){
			touchBtn.onClick.AddListener(()=>{
                PersistentSingleton<CommonSound>.Instance.PlayUIClickSound();
				TouchBtnClick();
			});
			dpadBtn.onClick.AddListener(()=>{
                PersistentSingleton<CommonSound>.Instance.PlayUIClickSound();
				DpadBtnClick();
			});
		}
        public void DpadBtnClick()
        {
            close();
            // dpad 0 stands for the D-pad scheme and 1 for touch. The value is saved only after
            // startGame has been called.
            PersistentSingleton<GameManager>.Instance.setting.dpad = 0;
            PersistentSingleton<UIManager>.Instance.levelUI.useDpad(true);
            PersistentSingleton<LevelManager>.Instance.startGame();
            PersistentSingleton<GameManager>.Instance.saveSettingData();
        }
        public void TouchBtnClick()
        {
            close();

            PersistentSingleton<GameManager>.Instance.setting.dpad = 1;
            PersistentSingleton<UIManager>.Instance.levelUI.useDpad(false);
            PersistentSingleton<LevelManager>.Instance.startGame();
            PersistentSingleton<GameManager>.Instance.saveSettingData();
        }
	}
}
