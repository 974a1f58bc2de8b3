/*
 * Shows the language setting: each language button stores its choice in GameManager's settings,
 * saves them, then has LanguageManager apply them. setSetting writes the active language's name
 * into languageLable through the "SetupUI.language" text.
 */
using MoreMountains.Tools;
using UnityEngine.UI;
using Language;
namespace MagicCube
{
    /// <summary>
    /// Settings: the language, one button a language.
    /// </summary>
    public class SetupUI : BaseUI
    {
        public Text languageLable;
        public Button englishBtn;
        public Button chineseBtn;
        public Button closeBtn;

        void Start()
        {
            englishBtn.onClick.AddListener(() => {
                PersistentSingleton<CommonSound>.Instance.PlayUIClickSound();
                setLanguage(LanguageInfo.English);
            });
            chineseBtn.onClick.AddListener(() => {
                PersistentSingleton<CommonSound>.Instance.PlayUIClickSound();
                setLanguage(LanguageInfo.Chinese);
            });
            closeBtn.onClick.AddListener(() => {
                PersistentSingleton<CommonSound>.Instance.PlayUIBackSound();
                close();
            });
        }

        /// <summary>
        /// Shows the current language; called again whenever the language changes.
        /// </summary>
        public void setSetting()
        {
            languageLable.text = PersistentSingleton<LanguageManager>.Instance.getLanguage("SetupUI.language", new[] { LanguageService.Instance.Language.Name });
        }

        private void setLanguage(LanguageInfo language)
        {
            // The setting keeps the language's position in LanguageService.Languages, not the
            // language itself.
            PersistentSingleton<GameManager>.Instance.setting.language = LanguageService.Instance.Languages.IndexOf(language);
            PersistentSingleton<GameManager>.Instance.saveSettingData();
            // Order: store, save, then apply through LanguageManager.setLanguageBySetting.
            PersistentSingleton<LanguageManager>.Instance.setLanguageBySetting();
        }
    }
}
