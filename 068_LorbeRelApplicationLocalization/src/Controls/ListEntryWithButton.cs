/*
 * Base for list entries with a button whose Text is a fixed string or an enum value's translation,
 * refreshed on each language change until Dispose unsubscribes.
 */
using System.Windows.Controls;
using Melranex.UI.Controls.Controls.Lists;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Application.Localization.Interfaces;

namespace LorbeRel.Application.Localization.Controls;

public abstract class ListEntryWithButton : ListEntryBase, IListEntryWithButton, IDisposable
{
    private readonly ITranslationProvider? _translationProvider;
    private readonly EventHandler _languageChangedHandler;

    protected ListEntryWithButton(string text)
    {
        Text = text;
    }

    protected ListEntryWithButton(Enum translatableValue, ITranslationProvider translationProvider)
    {
        _translationProvider = translationProvider;
        // Kept in a field so Dispose removes the same delegate that was subscribed.
        _languageChangedHandler = (o, e) =>
        {
            UpdateLocalization(translatableValue);
        };
        UpdateLocalization(translatableValue);
        _translationProvider.ExecuteOnLanguageChanged(_languageChangedHandler);
    }

    public Button Button { get; set; }

    public string Caption { get; set; } = string.Empty;

    public virtual void Dispose()
    {
        // A null provider means the plain-text constructor ran and nothing was subscribed.
        _translationProvider?.StopExecutingOnLanguageChanged(_languageChangedHandler);
    }

    public override string ToString()
    {
        return this.Text;
    }

    private void UpdateLocalization(Enum translatableValue)
    {
        // Uses the enum's first TranslationAttribute key if present, otherwise its name as key.
        Text = translatableValue.GetEnumValue();
    }
}
