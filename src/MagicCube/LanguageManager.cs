/*
 * Picks the text language and looks up localized strings. Awake sets an initial language from the
 * device language. setLanguageBySetting later applies the saved choice from GameManager.setting
 * and refreshes the UI texts. getLanguage reads a key from the Language file and fills numbered
 * placeholders.
 */
namespace MagicCube {
    using UnityEngine;
    using MoreMountains.Tools;
    using Language;


    public class LanguageManager : MoreMountains.Tools.PersistentSingleton<LanguageManager> {
        /// <summary>
        /// Index chosen in Awake from the device language; the service language is set separately.
        /// </summary>
        public int languageIndex = 0;

        void Awake() {

            SystemLanguage language = Application.systemLanguage;
            print("SystemLanguage:" + language);
            // Every Chinese variant maps to Chinese with index 1. Japanese keeps the English text
            // but sets index 2. Korean and all other languages use English with index 0.
            switch (language) {
                //繁体
                case SystemLanguage.ChineseTraditional:
                    LanguageService.Instance.Language = LanguageInfo.Chinese;
                    languageIndex = 1;
                    break;
                //中文
                case SystemLanguage.ChineseSimplified:
                    LanguageService.Instance.Language = LanguageInfo.Chinese;
                    languageIndex = 1;
                    break;
                //中文
                case SystemLanguage.Chinese:
                    LanguageService.Instance.Language = LanguageInfo.Chinese;
                    languageIndex = 1;
                    break;
                //日语
                case SystemLanguage.Japanese:
                    LanguageService.Instance.Language = LanguageInfo.English;
                    languageIndex = 2;
                    break;
                //韩文
                case SystemLanguage.Korean:
                    LanguageService.Instance.Language = LanguageInfo.English;
                    languageIndex = 0;
                    break;
                //其它统一设置为 英文
                default:
                    LanguageService.Instance.Language = LanguageInfo.English;
                    languageIndex = 0;
                    break;
            }
        }
        public void setLanguageBySetting() {
            var lang = PersistentSingleton<GameManager>.Instance.setting.language;
            // setting.language is used as an index into LanguageService.Languages.
            PersistentSingleton<LanguageManager>.Instance.changeLanguage(LanguageService.Instance.Languages[lang]);
        }
        public void changeLanguage(LanguageInfo language) {
            LanguageService.Instance.Language = language;
            // UI texts are refreshed after every change, so labels already on screen switch too.
            PersistentSingleton<UIManager>.Instance.SetLanguageTexts();
        }



        /// <summary>
        /// Replaces {0}, {1} and so on with the entries of replaces, in order: "Won {0} of {1}"
        /// with ["3","5"] gives "Won 3 of 5". A null or empty replaces returns the raw text.
        /// </summary>
        public string getLanguage(string key, string[] replaces = null) {
            var value = LanguageService.Instance.GetFromFile("Language", key);
            if (replaces != null && replaces.Length > 0) {
                for (var i = 0; i < replaces.Length; i++) {
                    value = value.Replace("{" + i + "}", replaces[i]);
                }
            }
            return value;
        }

        // Use this for initialization
        void Start() {

        }

        // Update is called once per frame
        void Update() {

        }
    }

}
