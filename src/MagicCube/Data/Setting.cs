namespace MagicCube.Data {
    /// <summary>
    /// Saved as setting.json in persistentDataPath.
    /// </summary>
    public class Setting : SaveFile {
        /// <summary>
        /// -1 until the player chooses; 0 the on-screen pad, 1 touch.
        /// </summary>
        public int dpad = -1;
        public int launchCount;
        public bool isEvaluat;
        /// <summary>
        /// Index into LanguageService.Languages.
        /// </summary>
        public int language;

        protected override string FileName {
            get { return "setting.json"; }
        }
    }
}
