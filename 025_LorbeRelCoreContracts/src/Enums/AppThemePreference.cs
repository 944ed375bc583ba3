/*
 * Theme choices, each tagged with the ThemeKeys member that names its translated label.
 */
namespace LorbeRel.Core.Contracts.Enums;

public enum AppThemePreference
{
    [TranslationUiKey(ThemeKeys.AppSystemTheme)]
    System,

    [TranslationUiKey(ThemeKeys.AppLightTheme)]
    Light,

    [TranslationUiKey(ThemeKeys.AppDarkTheme)]
    Dark
}
