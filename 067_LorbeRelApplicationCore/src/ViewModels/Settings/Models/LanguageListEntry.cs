/*
 * Wraps a localization language as a settings list entry whose text is the language's translated
 * description, and keeps the language value for later reads.
 */
using LorbeRel.Application.Core.ViewModels.Common;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Localization;

namespace LorbeRel.Application.Core.ViewModels.Settings.Models
{
    using Melranex.UI.Controls.Controls.Icons;

    public class LanguageListEntry : ListEntryBase
    {
        public LanguageListEntry(LocalizationLanguage localizationLanguage)
        {
            LocalizationLanguage = localizationLanguage;
            Text = localizationLanguage.GetTranslatedDescription();
        }

        public LocalizationLanguage LocalizationLanguage { get; }
    }
}
