namespace LorbeRel.Application.Localization.Contracts;

/// <summary>
/// Attribute to help to handle translations.
/// </summary>
[AttributeUsage(AttributeTargets.All)]
public class TranslationAttribute : Attribute
{
    /// <summary>
    /// Initializes a new instance of the <see cref="TranslationAttribute"/> class.
    /// </summary>
    /// <param name="translationKeys">
    /// Translation keys.</param>
    public TranslationAttribute(string[] translationKeys)
    {
        // Keys are selected by position through the index passed to Translate; the array must be
        // long enough for every index used.
        TranslationKeys = translationKeys;
    }

    /// <summary>
    /// Gets translation keys.
    /// </summary>
    /// <value>
    /// String.
    /// </value>
    public string[] TranslationKeys { get; }

    /// <summary>
    /// Build string keys from keys.
    /// </summary>
    /// <typeparam name="T">Type of translation keys.</typeparam>
    /// <param name="translationKeys">Keys to build.</param>
    /// <returns>String keys.</returns>
    protected static string[] BuildStringKeys<T>(T[] translationKeys)
    {
        // Lets derived attributes take typed keys: each element's ToString becomes the key, and
        // null elements become empty strings.
        return Array.ConvertAll(translationKeys, x => x != null ? x.ToString() : string.Empty);
    }
}
