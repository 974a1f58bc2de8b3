namespace MagicCube.Data {
    using System.Collections;
    using System.IO;
    using Newtonsoft.Json;
    using UnityEngine;

    /// <summary>
    /// Saved as setting.json in persistentDataPath.
    /// </summary>
    public class Setting {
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

        static string FilePath {
            get { return Path.Combine(Application.persistentDataPath, "setting.json"); }
        }

        public IEnumerator save() {
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(this, Formatting.Indented));
            yield break;
        }

        public void load() {
            if (!File.Exists(FilePath)) {
                return;
            }
            JsonConvert.PopulateObject(File.ReadAllText(FilePath), this,
                new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace });
        }
    }
}
