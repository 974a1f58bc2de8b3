namespace MagicCube.Data {
    using System;
    using System.Collections.Generic;
    using MoreMountains.Tools;

    /// <summary>
    /// The player's progress, saved as player.json in persistentDataPath. Dates left at
    /// DateTime.MinValue have passed, so the first gift, wheel and task are available at once.
    /// </summary>
    public class Player : SaveFile {
        public int gold;
        public int level = 1;
        public int experience;
        public int maxScore;
        /// <summary>
        /// The cube used in a round; a negative value picks one of the owned cubes at random.
        /// </summary>
        public int cubeID = 1;
        public List<int> ownerCubeIDs = new List<int> { 1 };
        public bool removeADS;
        public bool freerevive;
        public bool taskinfinite;
        public DateTime luckTime;
        public DateTime vedioLuckTime;
        public DateTime nextTaskTime;
        public DateTime getTaskTime;
        public DateTime getDayGiftTime;
        public Task task;
        public int taskId;
        public int taskCurrentCount;
        public Statistics statistics = new Statistics();

        protected override string FileName {
            get { return "player.json"; }
        }

        public void addGold(int value) {
            gold += value;
        }

        /// <summary>
        /// Levels up while experience reaches the level's maximum, carrying the rest over.
        /// </summary>
        public void addExp(int value) {
            experience += value;
            while (experience >= getMaxExp()) {
                experience -= getMaxExp();
                level++;
            }
        }

        public int getMaxExp() {
            return PersistentSingleton<ConfigManager>.Instance.getMaxExp(level);
        }

        public bool hasCube(int id) {
            return ownerCubeIDs.Contains(id);
        }

        /// <summary>
        /// True when the cube is new to the player.
        /// </summary>
        public bool addCube(int id) {
            if (hasCube(id)) {
                return false;
            }
            ownerCubeIDs.Add(id);
            return true;
        }

        public void setCubeID(int id) {
            cubeID = id;
        }

        /// <summary>
        /// True, and the score kept, when it beats the best score.
        /// </summary>
        public bool setScore(int score) {
            if (score > maxScore) {
                maxScore = score;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Adds amount to the current task when it is unfinished and of that target type. True on
        /// the call that completes it; the count is then held at targetCount.
        /// </summary>
        public bool processTask(int type, int amount) {
            if (task == null || taskId <= 0 || task.targetType != type || task.isComplete(taskCurrentCount)) {
                return false;
            }
            taskCurrentCount += amount;
            if (task.isComplete(taskCurrentCount)) {
                taskCurrentCount = task.targetCount;
                return true;
            }
            return false;
        }

        /// <summary>
        /// True when there is a task and it is complete.
        /// </summary>
        public bool rewardTask() {
            return task != null && taskId > 0 && task.isComplete(taskCurrentCount);
        }

        public void clearTask() {
            task = null;
            taskId = 0;
            taskCurrentCount = 0;
        }

        /// <summary>
        /// An unfinished once task starts again from 0; total tasks keep their count.
        /// </summary>
        public void clearTaskCount() {
            if (task != null && task.taskType == TaskType.once && !task.isComplete(taskCurrentCount)) {
                taskCurrentCount = 0;
            }
        }
    }
}
