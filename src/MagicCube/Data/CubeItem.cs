namespace MagicCube.Data {
    /// <summary>
    /// A cube skin from the config.
    /// </summary>
    public class CubeItem {
        public int id;
        /// <summary>
        /// Resource folder under cube/.
        /// </summary>
        public string name;
        /// <summary>
        /// Language key of the description.
        /// </summary>
        public string des;
        /// <summary>
        /// Draw weight; 0 is never drawn.
        /// </summary>
        public int weight;
        /// <summary>
        /// Removal effect under explode/.
        /// </summary>
        public string explode;
    }
}
