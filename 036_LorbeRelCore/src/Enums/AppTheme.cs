/*
 * Theme values; Light and Dark carry translation keys through attributes, while Day and Night
 * carry none.
 */
using LorbeRel.Core.Attributes;
using LorbeRel.Resources;

namespace LorbeRel.Core.Enums
{
    public enum AppTheme
    {
        [TranslationKey(TranslationKeys.Light)]
        Light,
        [TranslationKey(TranslationKeys.Dark)]
        Dark,

        // Members the application's callers use
        Day,
        Night
    }
}
