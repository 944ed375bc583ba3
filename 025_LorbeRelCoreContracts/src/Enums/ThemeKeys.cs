/*
 * Keys that name the translatable labels of the three theme choices.
 */
namespace LorbeRel.Core.Contracts.Enums;

public enum ThemeKeys
{
    AppSystemTheme,

    AppLightTheme,

    AppDarkTheme
}
