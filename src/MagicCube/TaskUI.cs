/*
 * Shows the current task from GameManager's player: description, progress and reward, plus in mode
 * 0 the reward and drop buttons. With no task it closes and, in mode 0, opens updateTaskUI
 * instead. Rewarding and dropping both go to GameManager and then swap this panel for
 * updateTaskUI.
 */
using MoreMountains.Tools;
using UnityEngine.UI;
using MagicCube.Data;
namespace MagicCube
{
    /// <summary>
    /// The current task: shown during a round (mode 1) and after it (mode 0), where it can be
    /// rewarded or dropped.
    /// </summary>
    public class TaskUI : BaseUI
    {
        public Text desLable;
        public Text progressLable;
        public Text rewardLable;
        public Button rewardBtn;
        public Button dropBtn;

        void Start()
        {
            rewardBtn.onClick.AddListener(() => {
                PersistentSingleton<CommonSound>.Instance.PlayUIClickSound();
                PersistentSingleton<GameManager>.Instance.rewardTask();
                showUpdateTask();
            });
            dropBtn.onClick.AddListener(() => {
                PersistentSingleton<CommonSound>.Instance.PlayUIBackSound();
                PersistentSingleton<GameManager>.Instance.DropTask();
                showUpdateTask();
            });
        }

        /// <summary>
        /// Mode 0 (round over) without a task shows the wait for the next one instead; mode 1
        /// without a task shows nothing.
        /// </summary>
        public void open(int mode)
        {
            Player player = PersistentSingleton<GameManager>.Instance.player;
            MagicCube.Data.Task task = player.task;
            // A task counts as absent when player.task is null or taskId is 0 or below, so a task
            // object left with id 0 is not shown.
            if (task == null || player.taskId <= 0)
            {
                close();
                if (mode == 0)
                {
                    PersistentSingleton<UIManager>.Instance.updateTaskUI.open();
                }
                return;
            }
            open();
            LanguageManager language = PersistentSingleton<LanguageManager>.Instance;
            // task.des is a language key whose placeholder gets the target count.
            desLable.text = language.getLanguage(task.des, new[] { task.targetCount.ToString() });
            // Progress shows as current over target, e.g. "7/10".
            progressLable.text = player.taskCurrentCount + "/" + task.targetCount;
            rewardLable.text = language.getLanguage("TaskUI.reward", new[] { task.rewardGold.ToString(), task.rewardExp.ToString() });
            bool complete = task.isComplete(player.taskCurrentCount);
            // In mode 1 both buttons are hidden; in mode 0 reward needs a complete task, and drop
            // depends on CanDropTask given whether the task is complete.
            rewardBtn.gameObject.SetActive(mode == 0 && complete);
            dropBtn.gameObject.SetActive(mode == 0 && PersistentSingleton<GameManager>.Instance.CanDropTask(complete));
        }

        /// <summary>
        /// Used after both reward and drop, so the panel always gives way to updateTaskUI.
        /// </summary>
        private void showUpdateTask()
        {
            close();
            PersistentSingleton<UIManager>.Instance.updateTaskUI.open();
        }
    }
}
