using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Application.Localization.Internal;

namespace LorbeRel.Application.Localization;

/// <summary>
/// Manager provides localized resource to localization subscribers.
/// </summary>
public class TranslationManager
{
    /// <summary>
    /// A collection of <see cref="ITranslationReader"/>.
    /// </summary>
    private readonly List<ITranslationReader?> _translationReaders = new();

    /// <summary>
    /// Occurs when language changed.
    /// </summary>
    public event EventHandler? LanguageChanged;

    /// <summary>
    /// Gets or sets the language.
    /// </summary>
    /// <value>The current language.</value>
    public System.Globalization.CultureInfo CurrentLanguage
    {
        set
        {
            // Setting the culture that is already current raises no LanguageChanged.
            if (object.Equals(value, AppCultureProvider.Culture))
            {
                return;
            }

            AppCultureProvider.Culture = value;
            // The null logger means an exception from a handler is not recorded anywhere.
            OnLanguageChanged(Microsoft.Extensions.Logging.Abstractions.NullLogger.Instance);
        }
    }

    /// <summary>
    /// Finds value by key using readers and returns it's value.
    /// </summary>
    /// <param name="key">The key.</param>
    /// <returns>Translated string.</returns>
    public string Translate(string? key)
    {
        // Readers are asked in the order they were added; the first non-blank result wins.
        foreach (var reader in _translationReaders)
        {
            var value = reader!.Translate(key);

            if (!string.IsNullOrWhiteSpace(value))
            {
                return value;
            }
        }

        // The fallback keeps missing keys visible: "Connect" becomes "!Connect!" and a null key
        // becomes "!!".
        return $"!{key}!";
    }

    /// <summary>
    /// The text for the key, as Translate gives it (the name older callers use).
    /// </summary>
    public string TranslateAsString(string? key) => Translate(key);

    /// <summary>
    /// The singleton manager (the form older callers use; the same one TranslationManagerProvider gives).
    /// </summary>
    public static TranslationManager Instance => TranslationManagerProvider.GetSingletonManager();

    /// <summary>
    /// Adds translation reader.
    /// </summary>
    /// <param name="provider">Translation reader.</param>
    public void AddReader(ITranslationReader provider) => this._translationReaders.Add(provider);

    /// <summary>
    /// On language changed raise event.
    /// </summary>
    /// <param name="logger">The logger.</param>
    private void OnLanguageChanged(Microsoft.Extensions.Logging.ILogger? logger)
    {
        this.LanguageChanged?.Raise(this, EventArgs.Empty, logger!);
    }
}
