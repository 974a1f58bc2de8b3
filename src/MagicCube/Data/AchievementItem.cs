namespace MagicCube.Data {
    /// <summary>
    /// An achievement from the config: reported against target by AchievementManager.
    /// </summary>
    public class AchievementItem {
        public string id;
        public AchievementType type;
        public int target;
    }
}
