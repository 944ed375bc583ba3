namespace LorbeRel.Application.Localization.Interfaces;

/// <summary>
/// Translation reader.
/// </summary>
public interface ITranslationReader
{
    /// <summary>
    /// Translates string based on key.
    /// </summary>
    /// <param name="key">The key.</param>
    /// <returns>Translated string.</returns>
    string Translate(string key);
}
