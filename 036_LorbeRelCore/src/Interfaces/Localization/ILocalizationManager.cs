/*
 * Chooses and reports the UI language. RestartRequired tells whether a restart is pending, and
 * LanguageAlreadySet tells whether a language has been chosen.
 */
using LorbeRel.Core.Localization;

namespace LorbeRel.Core.Interfaces.Localization
{
    public interface ILocalizationManager
    {
        bool RestartRequired { get; }   

        void SetDefaultStartupLanguage();
        void SetLanguage(LocalizationLanguage language);
        bool LanguageAlreadySet();
        LocalizationLanguage GetCurrentLanguage();
    }
}
