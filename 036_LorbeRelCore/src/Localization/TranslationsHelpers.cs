/*
 * Fetches a Translations resource string in the en-US culture, whatever the current UI culture is.
 */
using System.Globalization;
using LorbeRel.Resources.Properties;

namespace LorbeRel.Core.Localization;

public static class TranslationsHelpers
{
    public static string GetEnglish(string key)
    {
        return Translations.ResourceManager.GetString(key, CultureInfo.CreateSpecificCulture("en-US"));
    }
}
