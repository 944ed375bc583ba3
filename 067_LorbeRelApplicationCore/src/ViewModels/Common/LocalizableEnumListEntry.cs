/*
 * A list row whose text is the translation of one enum value and is refreshed whenever the
 * language changes.
 */
using System;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.Services.Localization;

namespace LorbeRel.Application.Core.ViewModels.Common
{
    public class LocalizableEnumListEntry : ListEntryBase
    {
        private readonly Enum _value;

        public LocalizableEnumListEntry(ITranslationProvider translationProvider, Enum value)
        {
            _value = value;
            UpdateTranslatedText();
            // Registered after the first update, so Text already has a value before any language
            // change arrives.
            translationProvider.ExecuteOnLanguageChanged(UpdateTranslatedText);
        }

        public void UpdateTranslatedText()
        {
            Text = _value.GetTranslation();
        }
    }
}
