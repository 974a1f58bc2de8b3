namespace MagicCube.Data {
    /// <summary>
    /// A task from the config.
    /// </summary>
    public class Task {
        public int id;
        /// <summary>
        /// Language key; {0} stands for targetCount.
        /// </summary>
        public string des;
        public TaskType taskType;
        /// <summary>
        /// One of the TargetType values.
        /// </summary>
        public int targetType;
        public int targetCount;
        public int rewardGold;
        public int rewardExp;
        /// <summary>
        /// Lowest player level offered the task (inclusive).
        /// </summary>
        public int miniLevel;
        /// <summary>
        /// Level from which the task is no longer offered (exclusive).
        /// </summary>
        public int maxLevel;
        public int weight;

        public bool isComplete(int count) {
            return count >= targetCount;
        }
    }
}
