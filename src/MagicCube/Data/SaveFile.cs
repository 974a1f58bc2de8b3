/*
 * Subclasses supply a file name; save writes the whole object as indented JSON to that file under
 * persistentDataPath, and load fills the existing object from it, doing nothing when the file is
 * missing. save is an iterator, so nothing is written until the caller enumerates it.
 */
namespace MagicCube.Data {
    using System.Collections;
    using System.IO;
    using Newtonsoft.Json;
    using UnityEngine;

    /// <summary>
    /// A save in persistentDataPath, written and read as JSON under FileName.
    /// </summary>
    public abstract class SaveFile {
        protected abstract string FileName { get; }

        string FilePath {
            get { return Path.Combine(Application.persistentDataPath, FileName); }
        }

        public IEnumerator save() {
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(this, Formatting.Indented));
            yield break;
        }

        public void load() {
            if (!File.Exists(FilePath)) {
                return;
            }
            // Replace makes lists and objects read from the file take the place of existing ones
            // instead of being added to them.
            JsonConvert.PopulateObject(File.ReadAllText(FilePath), this,
                new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace });
        }
    }
}
