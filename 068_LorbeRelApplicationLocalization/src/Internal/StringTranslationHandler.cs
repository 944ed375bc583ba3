using System.ComponentModel;

namespace LorbeRel.Application.Localization.Internal;

/// <summary>
/// The string translation handler.
/// </summary>
internal class StringTranslationHandler : TranslationHandlerBase, INotifyPropertyChanged
{
    /// <summary>
    /// The key.
    /// </summary>
    private readonly string? _key;

    /// <summary>
    /// Initializes a new instance of the <see cref="StringTranslationHandler"/> class.
    /// </summary>
    /// <param name="key">The string key.</param>
    public StringTranslationHandler(string? key)
    {
        _key = key;
    }

    /// <summary>
    /// Fired on localized property.
    /// </summary>
    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// Gets localized value.
    /// </summary>
    /// <value>The value.</value>
    public object Value
    {
        get
        {
            // Translated on every read with no cache, so a read after a language change returns
            // the new text.
            return TranslationManager.Translate(_key);
        }
    }

    /// <summary>
    /// Invoked whenever a language changed occurs.
    /// </summary>
    protected override void OnLanguageChanged()
    {
        // Raising this makes the OneWay binding read Value again.
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Value)));
    }
}
