/*
 * Shows the pause panel; resume plays the click sound, closes the panel, then has LevelManager
 * resume the round.
 */
using MoreMountains.Tools;
using UnityEngine.UI;
namespace MagicCube
{
    public class PauseUI : BaseUI
    {
        public Button resumeBtn;

        void Start()
        {
            resumeBtn.onClick.AddListener(() => {
                PersistentSingleton<CommonSound>.Instance.PlayUIClickSound();
                close();
                PersistentSingleton<LevelManager>.Instance.resumeGame();
            });
        }
    }
}
