/*
 * Builds a list entry for one app theme, with its localized text from the base class. Its
 * constructor takes the translation provider first, the reverse of the sibling entries.
 */
using LorbeRel.Application.Core.Services.Localization;
using LorbeRel.Application.Core.ViewModels.Common;
using LorbeRel.Core.Enums;

namespace LorbeRel.Application.Core.ViewModels.Settings.Models
{
    public class ThemeListEntry : LocalizableEnumListEntry
    {
        public ThemeListEntry(
            ITranslationProvider translationProvider,
            AppTheme theme) :
            base(translationProvider, theme)
        {
            Theme = theme;
        }

        public AppTheme Theme { get; }
    }
}
