// Stand-in for the localization library (Language): key=value text files under Resources/Localization.
using System.Collections.Generic;
using UnityEngine;

namespace Language
{
    public class LanguageInfo
    {
        public static readonly LanguageInfo English = new LanguageInfo("English");
        public static readonly LanguageInfo Chinese = new LanguageInfo("Chinese");

        public LanguageInfo(string name)
        {
            Name = name;
        }

        /// <summary>The folder under Resources/Localization.</summary>
        public string Name { get; private set; }
    }

    public class LanguageService
    {
        private static LanguageService instance;

        private readonly Dictionary<string, Dictionary<string, string>> files = new Dictionary<string, Dictionary<string, string>>();

        public static LanguageService Instance
        {
            get { return instance ?? (instance = new LanguageService()); }
        }

        public LanguageInfo Language = LanguageInfo.English;

        public readonly List<LanguageInfo> Languages = new List<LanguageInfo> { LanguageInfo.English, LanguageInfo.Chinese };

        /// <summary>The value of key in Resources Localization/&lt;language&gt;/&lt;file&gt;, the key itself when absent.</summary>
        public string GetFromFile(string file, string key)
        {
            string path = "Localization/" + Language.Name + "/" + file;
            Dictionary<string, string> values;
            if (!files.TryGetValue(path, out values))
            {
                values = new Dictionary<string, string>();
                TextAsset asset = Resources.Load<TextAsset>(path);
                if (asset != null)
                {
                    foreach (string line in asset.text.Split('\n'))
                    {
                        int equals = line.IndexOf('=');
                        if (equals > 0)
                        {
                            values[line.Substring(0, equals).Trim()] = line.Substring(equals + 1).TrimEnd('\r');
                        }
                    }
                }
                files[path] = values;
            }
            string value;
            return values.TryGetValue(key, out value) ? value : key;
        }
    }
}
