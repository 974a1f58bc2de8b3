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
			// Only the touch button is wired here; DpadBtnClick must be hooked up elsewhere, for
			// example in the inspector.
			touchBtn.onClick.AddListener(()=>{
                PersistentSingleton<CommonSound>.Instance.PlayUIClickSound();
				TouchBtnClick();
			});
		}
        public void DpadBtnClick()
        {
            close();
            // dpad 0 means pad controls and 1 means touch; the settings are saved after the game
            // has started.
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
