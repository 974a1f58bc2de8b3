/*
 * Shows the cooldown before a new task can be taken as a label that is rewritten every frame from
 * GameManager's remaining seconds. The reduce button clears that cooldown and the close button
 * shuts the panel, and each button first plays its click or back sound.
 */
using System;
using MoreMountains.Tools;
using UnityEngine.UI;
namespace MagicCube
{
    /// <summary>
    /// The wait until the next task can be taken, counting down.
    /// </summary>
    public class UpdateTaskUI : BaseUI
    {
        public Text timeLable;
        public Button reduceBtn;
        public Button closeBtn;

        void Start()
        {
            reduceBtn.onClick.AddListener(() => {
                PersistentSingleton<CommonSound>.Instance.PlayUIClickSound();
                PersistentSingleton<GameManager>.Instance.ClearnUpdateTaskCD();
            });
            closeBtn.onClick.AddListener(() => {
                PersistentSingleton<CommonSound>.Instance.PlayUIBackSound();
                close();
            });
        }

        void Update()
        {
            OnReduceTime();
        }

        public void OnReduceTime()
        {
            // The int cast drops the fraction before formatting, so 75.9 seconds shows as
            // "00:01:15", and a day or more gains a day prefix, as in "1.02:00:00".
            TimeSpan cd = TimeSpan.FromSeconds((int)PersistentSingleton<GameManager>.Instance.GetUpdateTaskCD());
            timeLable.text = PersistentSingleton<LanguageManager>.Instance.getLanguage("UpdateTaskUI.time", new[] { cd.ToString() });
        }
    }
}
