/*
 * Abstract list row that carries a button and a caption and can keep its text translated. With an
 * enum key, it translates the key at once, registers a handler with the translation provider to
 * repeat this on each language change, and removes that handler in Dispose. With plain text, it
 * registers nothing.
 */
using System;
using System.Windows.Controls;
using Melranex.UI.Controls.Controls.Lists;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Core.Extensions;
using LorbeRel.Resources;

namespace LorbeRel.Application.ViewModels.Common.Lists;

public abstract class ListEntryWithButton : ListEntryBase, IListEntryWithButton, IDisposable
{
    private readonly ITranslationProvider _translationProvider;
    private readonly EventHandler _languageChangedHandler;

    private Button _button;
    private string _caption;

    public Button Button
    {
        get => _button;
        set
        {
            if (Equals(_button, value))
            {
                return;
            }

            _button = value;
            NotifyOfPropertyChange(nameof(Button));
        }
    }

    public string Caption
    {
        get => _caption;
        set
        {
            if (string.Equals(_caption, value, StringComparison.Ordinal))
            {
                return;
            }

            _caption = value;
            NotifyOfPropertyChange(nameof(Caption));
        }
    }

    protected ListEntryWithButton(string text)
    {
        Text = text;
    }

    protected ListEntryWithButton(Enum translatableValue, ITranslationProvider translationProvider)
    {
        _translationProvider = translationProvider;
        // The handler is kept in a field so that Dispose passes the same delegate instance that
        // was registered.
        _languageChangedHandler = (o, e) => UpdateLocalization(translatableValue);

        UpdateLocalization(translatableValue);
        _translationProvider.ExecuteOnLanguageChanged(_languageChangedHandler);
    }

    public virtual void Dispose()
    {
        // The null check covers the plain-text constructor, which never sets a provider.
        _translationProvider?.StopExecutingOnLanguageChanged(_languageChangedHandler);
    }

    public override string ToString()
    {
        return Text;
    }

    private void UpdateLocalization(Enum translatableValue)
    {
        // TranslationKeys values are looked up with GetValue, and any other enum goes through
        // GetTranslation.
        Text = translatableValue is TranslationKeys keys ? keys.GetValue() : translatableValue.GetTranslation();
    }
}
