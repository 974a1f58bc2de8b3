/*
 * Runs the luck wheel panel: open shows it with LuckManager's wheel and shows the play button only
 * while GameManager allows a free spin. Play hides the button at once and spins with Wheel(0);
 * close hides the panel and the wheel and reopens the game menu.
 */
using MoreMountains.Tools;
using UnityEngine.UI;
namespace MagicCube
{
    /// <summary>
    /// The luck wheel panel; the free spin comes back each calendar day.
    /// </summary>
    public class LuckUI : BaseUI
    {
        public Button playBtn;
        public Button closeBtn;

        void Start()
        {
            playBtn.onClick.AddListener(() => {
                PersistentSingleton<CommonSound>.Instance.PlayUIClickSound();
                playBtn.gameObject.SetActive(false);
                PersistentSingleton<LuckManager>.Instance.Wheel(0);
            });
            closeBtn.onClick.AddListener(() => {
                PersistentSingleton<CommonSound>.Instance.PlayUIBackSound();
                close();
                PersistentSingleton<LuckManager>.Instance.close();
                PersistentSingleton<UIManager>.Instance.gameUI.open();
            });
        }

        /// <summary>
        /// Hides BaseUI.open: also shows the wheel.
        /// </summary>
        public new void open()
        {
            // open hides BaseUI.open rather than overriding it, so a call through a BaseUI
            // reference skips the wheel and the button check.
            base.open();
            PersistentSingleton<LuckManager>.Instance.open();
            CheckPlayBtn();
        }

        public void CheckPlayBtn()
        {
            playBtn.gameObject.SetActive(PersistentSingleton<GameManager>.Instance.CanFreeLuck());
        }
    }
}
