/*
 * Keeps a row's text equal to the translation of a stored enum value. The text is set once in the
 * constructor and refreshed on each language change, and Dispose unsubscribes the refresh.
 */
using System;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Core.Extensions;

namespace LorbeRel.Application.ViewModels.Common;

public class LocalizableEnumListEntry : ListEntryBase, IDisposable
{
    private readonly ITranslationProvider _translationProvider;
    private readonly Enum _value;

    public LocalizableEnumListEntry(ITranslationProvider translationProvider, Enum value)
    {
        _translationProvider = translationProvider;
        _value = value;

        UpdateTranslatedText(this, EventArgs.Empty);
        _translationProvider.ExecuteOnLanguageChanged(UpdateTranslatedText);
    }

    public void UpdateTranslatedText(object o, EventArgs args)
    {
        Text = _value.GetTranslation();
    }

    public void Dispose()
    {
        // A new delegate for the same instance and method compares equal to the one registered in
        // the constructor.
        _translationProvider.StopExecutingOnLanguageChanged(UpdateTranslatedText);
    }
}
