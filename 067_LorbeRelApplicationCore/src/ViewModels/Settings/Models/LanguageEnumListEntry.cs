/*
 * Builds a list entry for one interface language. The text comes from LocalizableEnumListEntry,
 * which receives the translation provider and the enum value. The raw LocalizationLanguage is kept
 * so a selection can be mapped back.
 */
using LorbeRel.Application.Core.Services.Localization;
using LorbeRel.Application.Core.ViewModels.Common;
using LorbeRel.Core.Localization;

namespace LorbeRel.Application.Core.ViewModels.Settings.Models
{
    public class LanguageEnumListEntry : LocalizableEnumListEntry
    {
        public LanguageEnumListEntry(
            LocalizationLanguage localizationLanguage,
            ITranslationProvider translationProvider) :
            base(translationProvider, localizationLanguage)
        {
            LocalizationLanguage = localizationLanguage;
        }

        public LocalizationLanguage LocalizationLanguage { get; }
    }
}
