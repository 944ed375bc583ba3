/*
 * Localized list row for a theme preference that keeps the value for the selection; unlike the
 * other rows here, it takes the provider as its first constructor argument.
 */
using LorbeRel.Core.Contracts.Enums;
using LorbeRel.Application.Localization.Controls;
using LorbeRel.Application.Localization.Interfaces;

namespace LorbeRel.Application.ViewModels.Settings.Models;

public class ThemeListEntry : LocalizableEnumListEntry
{
    public ThemeListEntry(ITranslationProvider translationProvider, AppThemePreference theme)
        : base(translationProvider, theme)
    {
        Theme = theme;
    }

    public AppThemePreference Theme { get; }
}
