/*
 * Chooses and applies the UI language, keeping it in app settings as the culture's description
 * string. At startup SetDefaultStartupLanguage reads the saved culture, falling back to the
 * current UI culture. It applies that culture to the resource classes, the thread UI culture and
 * TranslationManager, and remembers it as InitialCulture. SetLanguage later only saves the choice
 * and updates TranslationManager, so RestartRequired reports true once the saved language differs
 * from InitialCulture.
 */
using System;
using System.Globalization;
using LorbeRel.Core.Attributes;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.Localization;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Localization;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Resources.Properties;
using LorbeRel.Shared;

namespace LorbeRel.Application.Core.Services.Localization
{
    public class LocalizationManager : ILocalizationManager
    {
        private readonly IAppSettingsManager _appSettingsManager;

        public LocalizationLanguage InitialCulture { get; set; }

        /// <summary>
        /// Compares against the saved setting rather than the current TranslationManager language,
        /// so it changes only after SetLanguage has saved.
        /// </summary>
        public bool RestartRequired => !InitialCulture.Equals(_appSettingsManager.Get().LocalizationCulture.GetEnumValueByDescription<LocalizationLanguage, MultiDescriptionAttribute>());

        public LocalizationManager(IAppSettingsManager appSettingsManager)
        {
            _appSettingsManager = appSettingsManager;
        }

        public void SetDefaultStartupLanguage()
        {
            InitialCulture = GetCulture();
            SetCultureInfo(InitialCulture);
        }

        public void SetLanguage(LocalizationLanguage lang)
        {
            _appSettingsManager.Save(s => s.LocalizationCulture = lang.GetDescription());
            LanguageChanged(lang);
        }

        public LocalizationLanguage GetCurrentLanguage()
        {
            return GetCulture();
        }

        /// <summary>
        /// Both strings must be non-blank. The comparison ignores case, so a saved "en-us" matches
        /// a UI culture named "en-US".
        /// </summary>
        public bool LanguageAlreadySet()
        {
            var currentLanguage = _appSettingsManager.Get().LocalizationCulture;
            var cultureLanguage = CultureInfo.CurrentUICulture.Name;

            if (currentLanguage.IsNullOrWhiteSpace() ||
                cultureLanguage.IsNullOrWhiteSpace())
            {
                return false;
            }

            return currentLanguage.Equals(cultureLanguage, StringComparison.InvariantCultureIgnoreCase);
        }

        private void SetCultureInfo(LocalizationLanguage culture)
        {
            var cultureName = culture.GetDescription();

            Translations.Culture = new CultureInfo(cultureName);
            Resources.Properties.Exceptions.Culture = new CultureInfo(cultureName);
            CultureInfo.CurrentUICulture = new CultureInfo(cultureName);
            _appSettingsManager.Save(s => s.LocalizationCulture = cultureName);
            LanguageChanged(culture);
        }

        /// <summary>
        /// An empty setting is filled with the current UI culture name and saved, so this getter
        /// also writes settings on first run.
        /// </summary>
        private LocalizationLanguage GetCulture()
        {
            var localizationCulture = _appSettingsManager.Get().LocalizationCulture;

            if (localizationCulture.IsNullOrWhiteSpace())
            {
                localizationCulture = CultureInfo.CurrentUICulture.Name;
                _appSettingsManager.Save(s => s.LocalizationCulture = localizationCulture!);
            }

            return localizationCulture.GetEnumValueByDescription<LocalizationLanguage, MultiDescriptionAttribute>();
        }

        private void LanguageChanged(LocalizationLanguage lang)
        {
            var ci = lang.GetDescription();
            TranslationManager.Instance.CurrentLanguage = new CultureInfo(ci);
        }
    }
}
