/*
 * Abstract server or city list row with a button and a caption; each constructor chooses how Text
 * and Caption are built from server data. Constructors that need translated pieces build them once
 * and register a handler with the translation provider to rebuild them on each language change.
 * They keep the provider and the handler in fields so Dispose can remove that same handler.
 * Constructors that need no translation leave the provider null.
 */
using System;
using System.Windows.Controls;
using Melranex.UI.Controls.Controls.Lists;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Core.Extensions;
using LorbeRel.Resources;

namespace LorbeRel.Application.ViewModels.Common.Lists;

public abstract class ServerListEntryWithButton : ListEntryBase, IListEntryWithButton, IDisposable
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

    protected ServerListEntryWithButton(string text)
    {
        Text = text;
    }

    protected ServerListEntryWithButton(string text,
        string caption,
        int count,
        bool isVirtual,
        TranslationKeys serverVirtual,
        TranslationKeys citiesAvailable,
        ITranslationProvider translationProvider)
    {
        Text = text;

        // A virtual entry with at most one city (count 0 or 1) gets the virtual label appended to
        // its caption: caption "X" becomes "X - " plus the translated label. The count is not used
        // further.
        if (isVirtual && count <= 1)
        {
            _translationProvider = translationProvider;
            _languageChangedHandler = (o, e) => UpdateCaptionLocalization(serverVirtual, caption);

            UpdateCaptionLocalization(serverVirtual, caption);
            _translationProvider.ExecuteOnLanguageChanged(_languageChangedHandler);

            return;
        }

        // A non-virtual entry with at most one city shows the caption unchanged and registers no
        // handler.
        if (count <= 1)
        {
            Caption = caption;
            return;
        }

        // With more than one city, virtual or not, the count as text (for example "3") is put into
        // the translated cities text through string.Format to form the caption.
        _translationProvider = translationProvider;
        _languageChangedHandler = (o, e) => UpdateMultipleCityLocalization(citiesAvailable, count.ToString());

        UpdateMultipleCityLocalization(citiesAvailable, count.ToString());
        _translationProvider.ExecuteOnLanguageChanged(_languageChangedHandler);
    }

    protected ServerListEntryWithButton(string text,
        string caption,
        bool isVirtual,
        TranslationKeys serverVirtual,
        ITranslationProvider translationProvider)
    {
        // Text starts as "text (caption)", for example "Paris (France)". A virtual entry then
        // replaces it with "Paris (France) - " plus the translated label.
        Text = text + " (" + caption + ")";

        if (isVirtual)
        {
            _translationProvider = translationProvider;
            _languageChangedHandler = (o, e) => UpdateLocalizationCityList(serverVirtual, text, caption);

            UpdateLocalizationCityList(serverVirtual, text, caption);
            _translationProvider.ExecuteOnLanguageChanged(_languageChangedHandler);
        }
    }

    protected ServerListEntryWithButton(string text, bool isVirtual, TranslationKeys serverVirtual, ITranslationProvider translationProvider)
    {
        // For a virtual entry, Text is replaced by "text - " plus the translated label. Otherwise
        // it stays as given.
        Text = text;

        if (isVirtual)
        {
            _translationProvider = translationProvider;
            _languageChangedHandler = (o, e) => UpdateLocalizationServerList(serverVirtual, text);

            UpdateLocalizationServerList(serverVirtual, text);
            _translationProvider.ExecuteOnLanguageChanged(_languageChangedHandler);
        }
    }

    protected ServerListEntryWithButton(Enum translatableValue, ITranslationProvider translationProvider)
    {
        _translationProvider = translationProvider;
        _languageChangedHandler = (o, e) => UpdateLocalization(translatableValue);

        UpdateLocalization(translatableValue);
        _translationProvider.ExecuteOnLanguageChanged(_languageChangedHandler);
    }

    /// <summary>
    /// Only the constructors that register a handler set the provider, so for the other
    /// constructors the null check makes Dispose do nothing.
    /// </summary>
    public virtual void Dispose()
    {
        _translationProvider?.StopExecutingOnLanguageChanged(_languageChangedHandler);
    }

    public override string ToString()
    {
        return Text;
    }

    private void UpdateLocalization(Enum translatableValue)
    {
        // TranslationKeys values use GetValue, and other enums use GetTranslation.
        Text = translatableValue is TranslationKeys keys ? keys.GetValue() : translatableValue.GetTranslation();
    }

    private void UpdateCaptionLocalization(TranslationKeys translatableValue, string originalValue)
    {
        Caption = originalValue + " - " + translatableValue.GetValue();
    }

    private void UpdateMultipleCityLocalization(TranslationKeys translatableValue, string originalValue)
    {
        Caption = string.Format(translatableValue.GetValue(), originalValue);
    }

    private void UpdateLocalizationCityList(TranslationKeys translatableValue, string city, string country)
    {
        Text = city + " (" + country + ") - " + translatableValue.GetValue();
    }

    private void UpdateLocalizationServerList(TranslationKeys translatableValue, string text)
    {
        Text = text + " - " + translatableValue.GetValue();
    }
}
