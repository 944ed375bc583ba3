/*
 * Tab for cleared breaches: its Name comes from a translation key, and it shows the list only when
 * the last update carried at least one breach. The constructor subscribes to language changes so
 * the tab title is re-read, and Dispose has to be called to drop that subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melranex.UI.Controls.Controls.Icons;
using Melranex.UI.Controls.Controls.Tab;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Core;
using LorbeRel.Core.Extensions;
using LorbeRel.Resources;

namespace LorbeRel.Application.ViewModels.BreachScanner.BreachScannerTabs;

public class ClearedBreachesViewModel : BaseLeakViewModel, ITabItem, IDisposable
{
    private readonly ITranslationProvider _translationProvider;
    private bool _showIcon;
    private IconTypes _iconType;

    public string Name
    {
        get
        {
            // Read on each get, so raising a change notification is enough to show the text in the
            // new language.
            return TranslationKeys.DarkWebMonitorClearedBreaches.GetValue();
        }
        set
        {
            if (string.Equals(Name, value, StringComparison.Ordinal)) return;
            NotifyOfPropertyChange("Name");
        }
    }

    public bool ShowIcon
    {
        get { return _showIcon; }
        set
        {
            if (_showIcon == value) return;
            _showIcon = value;
            NotifyOfPropertyChange("ShowIcon");
        }
    }

    public IconTypes IconType
    {
        get { return _iconType; }
        set
        {
            if (_iconType == value) return;
            _iconType = value;
            NotifyOfPropertyChange("IconType");
        }
    }

    public ClearedBreachesViewModel(ITranslationProvider translationProvider)
    {
        _translationProvider = translationProvider;
        _translationProvider.ExecuteOnLanguageChanged(HandleLanguageChanged);
    }

    public override void UpdateBreaches(IEnumerable<BreachScannerBreach> breaches, string email, string lastCheck, bool hadBreach)
    {
        base.UpdateBreaches(breaches, email, lastCheck, hadBreach);
        // Any() enumerates breaches a second time after the base update; an empty sequence hides
        // the list.
        ShowList = breaches.Any();
    }

    private void HandleLanguageChanged(object? sender, EventArgs? e)
    {
        NotifyOfPropertyChange("Name");
    }

    /// <summary>
    /// Removes the handler added in the constructor.
    /// </summary>
    public void Dispose()
    {
        _translationProvider.StopExecutingOnLanguageChanged(HandleLanguageChanged);
    }
}
