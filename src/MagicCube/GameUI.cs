using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;
namespace MagicCube
{
    /// <summary>
    /// Main menu. It closes when it leads into a round, the draw, the wheel or the cube picker;
    /// those return with gameUI.open().
    /// </summary>
    public class GameUI : BaseUI
    {
        public Button startBtn;
        public Button gachaBtn;
        public Button luckBtn;
        public Button cubeBtn;
        public Button shopBtn;
        public Button setupBtn;
        public Button giftBtn;

        void Start()
        {
            startBtn.onClick.AddListener(() => {
                PersistentSingleton<CommonSound>.Instance.PlayUIClickSound();
                StartBtnClick();
            });
            gachaBtn.onClick.AddListener(() => {
                PersistentSingleton<CommonSound>.Instance.PlayUIClickSound();
                close();
                PersistentSingleton<UIManager>.Instance.gachaUI.open();
            });
            luckBtn.onClick.AddListener(() => {
                PersistentSingleton<CommonSound>.Instance.PlayUIClickSound();
                close();
                PersistentSingleton<UIManager>.Instance.luckUI.open();
            });
            cubeBtn.onClick.AddListener(() => {
                PersistentSingleton<CommonSound>.Instance.PlayUIClickSound();
                close();
                PersistentSingleton<UIManager>.Instance.cubeUI.open();
            });
            shopBtn.onClick.AddListener(() => {
                PersistentSingleton<CommonSound>.Instance.PlayUIClickSound();
                PersistentSingleton<UIManager>.Instance.shopUI.open();
                PersistentSingleton<UIManager>.Instance.shopUI.CheckPurchase();
            });
            setupBtn.onClick.AddListener(() => {
                PersistentSingleton<CommonSound>.Instance.PlayUIClickSound();
                PersistentSingleton<UIManager>.Instance.setupUI.open();
            });
            giftBtn.onClick.AddListener(() => {
                PersistentSingleton<CommonSound>.Instance.PlayUIClickSound();
                PersistentSingleton<UIManager>.Instance.giftUI.open();
            });
        }

        /// <summary>
        /// Hides BaseUI.open: shows the level item again and may ask for a rating. Callers reach
        /// it through the typed gameUI field.
        /// </summary>
        public new void open()
        {
            base.open();
            PersistentSingleton<UIManager>.Instance.assetUI.showLevelItem(true);
            PersistentSingleton<GameManager>.Instance.ShowEvaluat();
        }

        /// <summary>
        /// Until the controls are chosen (dpad -1) the first game goes through the control picker.
        /// </summary>
        private void StartBtnClick()
        {
            close();
            int dpad = PersistentSingleton<GameManager>.Instance.setting.dpad;
            if (dpad == -1)
            {
                PersistentSingleton<LevelManager>.Instance.startFirstGame();
            }
            else
            {
                PersistentSingleton<UIManager>.Instance.levelUI.useDpad(dpad == 0);
                PersistentSingleton<LevelManager>.Instance.startGame();
            }
        }
    }
}
