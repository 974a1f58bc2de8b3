/*
 * Shows the daily gift: each frame it asks GameManager whether the gift can be taken, shows the
 * get button only then, and otherwise writes the time left until player.getDayGiftTime. After get
 * hands the reward to GameManager, the next Update hides the button once the gift is no longer
 * available.
 */
using System;
using MoreMountains.Tools;
using UnityEngine.UI;
namespace MagicCube
{
    /// <summary>
    /// The daily gift: the get button while a gift is ready, else the time until the next one.
    /// </summary>
    public class GiftUI : BaseUI
    {
        public Button getBtn;
        public Button closeBtn;
        public Text timeLable;

        void Start()
        {
            getBtn.onClick.AddListener(() => {
                PersistentSingleton<CommonSound>.Instance.PlayUIClickSound();
                PersistentSingleton<GameManager>.Instance.RewardDayGift();
            });
            closeBtn.onClick.AddListener(() => {
                PersistentSingleton<CommonSound>.Instance.PlayUIBackSound();
                close();
            });
        }

        void Update()
        {
            GameManager gameManager = PersistentSingleton<GameManager>.Instance;
            bool ready = gameManager.CanRewardDayGift();
            getBtn.gameObject.SetActive(ready);
            if (ready)
            {
                timeLable.text = PersistentSingleton<LanguageManager>.Instance.getLanguage("GiftUI.ready");
            }
            else
            {
                // The wait is cut to whole seconds before formatting, so 3725.8 seconds shows as
                // 01:02:05.
                TimeSpan wait = TimeSpan.FromSeconds((int)(gameManager.player.getDayGiftTime - DateTime.Now).TotalSeconds);
                timeLable.text = PersistentSingleton<LanguageManager>.Instance.getLanguage("GiftUI.time", new[] { wait.ToString() });
            }
        }
    }
}
