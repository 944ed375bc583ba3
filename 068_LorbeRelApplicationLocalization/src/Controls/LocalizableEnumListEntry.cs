/*
 * List entry showing an enum value's translated text, set on construction and again on each
 * language change until Dispose unsubscribes.
 */
using Melranex.UI.Controls.Controls.Lists;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Application.Localization.Interfaces;

namespace LorbeRel.Application.Localization.Controls;

public class LocalizableEnumListEntry : ListEntryBase, IDisposable
{
    private readonly ITranslationProvider _translationProvider;
    private readonly Enum _value;

    public LocalizableEnumListEntry(ITranslationProvider translationProvider, Enum value)
    {
        _translationProvider = translationProvider;
        _value = value;
        // Sets the initial text, since the handler fires only on later changes.
        UpdateTranslatedText(this, EventArgs.Empty);
        _translationProvider.ExecuteOnLanguageChanged(UpdateTranslatedText);
    }

    public void UpdateTranslatedText(object? o, EventArgs a)
    {
        // Without a TranslationAttribute this yields the untranslated enum name.
        Text = _value.Translate();
    }

    public void Dispose()
    {
        _translationProvider.StopExecutingOnLanguageChanged(UpdateTranslatedText);
    }
}
