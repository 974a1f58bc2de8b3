/*
 * Offers a revive: open is told whether it is free and shows either the free text or
 * LevelManager's reviveCost. Relive charges the cost through GameManager.addGold unless free, then
 * closes and calls LevelManager.reliveGame; cancel closes and calls showGameOver.
 */
using MoreMountains.Tools;
using UnityEngine.UI;
namespace MagicCube
{
    /// <summary>
    /// Offered once a round when the well overflows: revive for free (bought) or for gold, or end
    /// the round.
    /// </summary>
    public class ReliveUI : BaseUI
    {
        public Button reliveBtn;
        public Button cancelBtn;
        public Text costLable;
        /// <summary>
        /// Holds the value given to the last open; only 1 skips the charge, any other value
        /// charges.
        /// </summary>
        private int free;

        void Start()
        {
            reliveBtn.onClick.AddListener(() => {
                PersistentSingleton<CommonSound>.Instance.PlayUIClickSound();
                ReliveBtnClick();
            });
            cancelBtn.onClick.AddListener(() => {
                PersistentSingleton<CommonSound>.Instance.PlayUIBackSound();
                CancelRelive();
            });
        }

        /// <summary>
        /// free 1: the revive costs nothing.
        /// </summary>
        public void open(int free)
        {
            this.free = free;
            open();
            LanguageManager language = PersistentSingleton<LanguageManager>.Instance;
            if (free == 1)
            {
                costLable.text = language.getLanguage("ReliveUI.free");
            }
            else
            {
                costLable.text = language.getLanguage("ReliveUI.cost", new[] { PersistentSingleton<LevelManager>.Instance.reviveCost.ToString() });
            }
        }

        /// <summary>
        /// Without enough gold the panel stays open with a note.
        /// </summary>
        private void ReliveBtnClick()
        {
            if (free != 1)
            {
                // reviveCost is read again at click time, so a change since opening is what gets
                // charged; with cost 100, gold 80 only shows the note, and gold 150 leaves 50.
                int cost = PersistentSingleton<LevelManager>.Instance.reviveCost;
                if (PersistentSingleton<GameManager>.Instance.player.gold < cost)
                {
                    PersistentSingleton<UIManager>.Instance.infoUI.open(PersistentSingleton<LanguageManager>.Instance.getLanguage("InfoUI.enoughCoin"));
                    return;
                }
                // The cost is taken off by adding it as a negative amount.
                PersistentSingleton<GameManager>.Instance.addGold(-cost);
            }
            close();
            PersistentSingleton<LevelManager>.Instance.reliveGame();
        }

        public void CancelRelive()
        {
            close();
            PersistentSingleton<LevelManager>.Instance.showGameOver();
        }
    }
}
