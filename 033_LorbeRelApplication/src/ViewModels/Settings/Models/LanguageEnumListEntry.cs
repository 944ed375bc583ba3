/*
 * Localized list row for a language: the base class gets the enum value for its text, and the row
 * also keeps it so a selected row maps back to its LocalizationLanguage.
 */
using LorbeRel.Application.Localization.Controls;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Core.Localization;

namespace LorbeRel.Application.ViewModels.Settings.Models;

public class LanguageEnumListEntry : LocalizableEnumListEntry
{
    public LanguageEnumListEntry(LocalizationLanguage localizationLanguage, ITranslationProvider translationProvider)
        : base(translationProvider, localizationLanguage)
    {
        LocalizationLanguage = localizationLanguage;
    }

    public LocalizationLanguage LocalizationLanguage { get; }
}
