/*
 * Holds the round's labels and turns the pause and pad buttons into LevelManager calls. The
 * setters format text; combo, bonus and clean-all also pop their label through UIManager.UIScaleTo
 * over half a second. OnEnable blanks the event texts each time the panel is shown, and
 * shakeEndTime keeps clock shakes from overlapping.
 */
using System.Globalization;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;
namespace MagicCube
{
    /// <summary>
    /// Round HUD: score, drop countdown, combo, bonus, task progress, pause and the optional pad.
    /// </summary>
    public class LevelUI : BaseUI
    {
        public Text scoreLable;
        public Text timeLable;
        public Text comboLable;
        public Text prizeLable;
        public Text cleanAllLable;
        public Text taskLable;
        public GameObject clock;
        public GameObject pad;

        public Button pauseBtn;
        public Button leftBtn;
        public Button rightBtn;
        public Button downBtn;

        /// <summary>
        /// shakeTime is both the length of a shake and the least gap between two shakes.
        /// </summary>
        public float shakeTime = 0.5f;
        private float shakeEndTime;

        void Start()
        {
            pauseBtn.onClick.AddListener(() => {
                PersistentSingleton<CommonSound>.Instance.PlayUIClickSound();
                PersistentSingleton<LevelManager>.Instance.pauseGame();
            });
            // Each pad button sends its arrow KeyCode to LevelManager.OnKeyDonw.
            leftBtn.onClick.AddListener(() => {
                PersistentSingleton<CommonSound>.Instance.PlayUIClickSound();
                PersistentSingleton<LevelManager>.Instance.OnKeyDonw(KeyCode.LeftArrow);
            });
            rightBtn.onClick.AddListener(() => {
                PersistentSingleton<CommonSound>.Instance.PlayUIClickSound();
                PersistentSingleton<LevelManager>.Instance.OnKeyDonw(KeyCode.RightArrow);
            });
            downBtn.onClick.AddListener(() => {
                PersistentSingleton<CommonSound>.Instance.PlayUIClickSound();
                PersistentSingleton<LevelManager>.Instance.OnKeyDonw(KeyCode.DownArrow);
            });
        }

        /// <summary>
        /// A new round (or a revive) starts without the last round's combo, bonus and task texts.
        /// </summary>
        void OnEnable()
        {
            comboLable.text = string.Empty;
            prizeLable.text = string.Empty;
            cleanAllLable.text = string.Empty;
            taskLable.text = string.Empty;
        }

        public void setScore(int score)
        {
            scoreLable.text = score.ToString();
        }

        public void setTime(float seconds)
        {
            // One decimal with a dot in any locale: 3.14159 shows "3.1" and 2 shows "2.0".
            timeLable.text = seconds.ToString("0.0", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Called every frame near the end of the countdown; a shake still running is left alone.
        /// </summary>
        public void ShakeClock()
        {
            // With shakeTime 0.5, calls at 10.0, 10.2 and 10.6 start a shake ending at 10.5, do
            // nothing, then start a new one.
            if (Time.time < shakeEndTime)
                return;
            shakeEndTime = Time.time + shakeTime;
            // The clock shakes by up to 10 units on x and y only.
            iTween.ShakePosition(clock, new Vector3(10, 10, 0), shakeTime);
        }

        public void setCombo(int combo)
        {
            comboLable.text = PersistentSingleton<LanguageManager>.Instance.getLanguage("LevelUI.combo", new[] { combo.ToString() });
            PersistentSingleton<UIManager>.Instance.UIScaleTo(comboLable.gameObject, 0.5f);
        }

        public void setPrize(int prize)
        {
            prizeLable.text = PersistentSingleton<LanguageManager>.Instance.getLanguage("LevelUI.prize", new[] { prize.ToString() });
            PersistentSingleton<UIManager>.Instance.UIScaleTo(prizeLable.gameObject, 0.5f);
        }

        public void setCleanAll()
        {
            cleanAllLable.text = PersistentSingleton<LanguageManager>.Instance.getLanguage("LevelUI.cleanAll");
            PersistentSingleton<UIManager>.Instance.UIScaleTo(cleanAllLable.gameObject, 0.5f);
        }

        public void setTaskProgress(int cur, int target)
        {
            // Shows the counts as given, e.g. "3/10"; a count above the target is not capped.
            taskLable.text = cur + "/" + target;
        }

        public void useDpad(bool on)
        {
            // pad holds the left, right and down buttons, so one call shows or hides all three.
            pad.SetActive(on);
        }
    }
}
