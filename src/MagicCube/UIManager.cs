/*
 * Gives the rest of the game one place to reach every screen through typed fields, plus a pop-in
 * scale tween and a language refresh that only redraws the setup screen.
 */
using MoreMountains.Tools;
using UnityEngine;
namespace MagicCube
{
    public class UIManager : PersistentSingleton<UIManager>
    {
        /// <summary>
        /// Typed as GameUI, so open() called here runs its hiding open, which shows the level item
        /// again.
        /// </summary>
        public GameUI gameUI;
        public LevelUI levelUI;
        public CtrSelectUI ctrSelectUI;
        public CubeUI cubeUI;
        public GachaUI gachaUI;
        public GameOverUI gameOverUI;
        public InfoUI infoUI;
        public MessageUI messageUI;
        public AssetUI assetUI;
        public SetupUI setupUI;
        public TaskUI taskUI;
        public UpdateTaskUI updateTaskUI;
        public GiftUI giftUI;
        public PauseUI pauseUI;
        public ReliveUI reliveUI;
        public LuckUI luckUI;
        public ShopUI shopUI;
        /// <summary>
        /// Blocks input while a store request runs.
        /// </summary>
        public GameObject maskUI;

        /// <summary>
        /// Pops the object in: scale 0, then grows to 1 over time seconds.
        /// </summary>
        public void UIScaleTo(GameObject go, float time)
        {
            // Starting at zero replays the pop even when the object is already full size.
            go.transform.localScale = Vector3.zero;
            iTween.ScaleTo(go, Vector3.one, time);
        }

        public void SetLanguageTexts()
        {
            setupUI.setSetting();
        }
    }
}
