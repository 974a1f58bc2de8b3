/*
 * Holds the player's lifetime counters as plain public ints; each Add method adds the given
 * amount, and setMaxCombo keeps only the highest combo seen. Amounts are not checked, so a
 * negative one lowers a counter.
 */
namespace MagicCube.Data {
    /// <summary>
    /// Lifetime counters, saved with the player.
    /// </summary>
    public class Statistics {
        public int gachaCount;
        public int luckCount;
        public int playCount;
        /// <summary>
        /// Seconds played in all rounds.
        /// </summary>
        public int playTime;
        public int maxCombo;
        public int eliminateCount;
        public int cleanUpCount;
        public int totalScore;
        public int taskCompleteCount;

        public void AddGachaCount() {
            gachaCount++;
        }

        public void AddLuckCount() {
            luckCount++;
        }

        public void AddPlayCount(int count) {
            playCount += count;
        }

        public void AddPlayTime(int seconds) {
            playTime += seconds;
        }

        public void setMaxCombo(int combo) {
            // With maxCombo 5, setMaxCombo(3) leaves 5 and setMaxCombo(7) sets 7.
            if (combo > maxCombo) {
                maxCombo = combo;
            }
        }

        public void AddEliminateCount(int count) {
            eliminateCount += count;
        }

        public void AddCleanUpCount(int count) {
            cleanUpCount += count;
        }

        public void AddTotalScore(int score) {
            totalScore += score;
        }

        public void AddTaskCompleteCount(int count) {
            taskCompleteCount += count;
        }
    }
}
