using LorbeRel.Core.Attributes;
using LorbeRel.Resources;

namespace LorbeRel.Core.Enums;

/// <summary>
/// Similar to Avalonia's ThemeVariant, but allows to have our
/// own naming and values, which will be used for settings that will persist previous one.
/// </summary>
public enum AppThemePreference
{
    /// <summary>
    /// Numeric values are persisted in settings, so keep 0, 1 and 2 unchanged.
    /// </summary>
    [TranslationKey(TranslationKeys.Theme03_A)]
    System = 0,

    [TranslationKey(TranslationKeys.Theme01_A)]
    Light = 1,

    [TranslationKey(TranslationKeys.Theme02_A)]
    Dark = 2
}
