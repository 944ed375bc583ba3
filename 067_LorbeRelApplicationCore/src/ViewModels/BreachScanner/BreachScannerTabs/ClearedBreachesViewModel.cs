/*
 * Tab for cleared breaches: it fills the inherited collection and shows the list only when at
 * least one breach is passed in. The tab title is read from translations on every get, and a
 * language change raises Name's change notification so bindings read it again.
 */
using System.Collections.Generic;
using System.Linq;
using Melranex.UI.Controls.Controls.Icons;
using Melranex.UI.Controls.Controls.Tab;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.Services.Localization;
using LorbeRel.Resources;

namespace LorbeRel.Application.Core.ViewModels.BreachScanner.BreachScannerTabs;

public class ClearedBreachesViewModel : BaseLeakViewModel, ITabItem
{
    private readonly ITranslationProvider _translationProvider;

    public string Name
    {
        get => TranslationKeys.ThreatProtectionBreachScannerTabTitleCleared.GetValue();
        // Assignments are ignored because Name always comes from translations.
        set { }
    }

    public bool ShowIcon { get; set; }

    public IconTypes IconType { get; set; }

    public ClearedBreachesViewModel(ITranslationProvider translationProvider)
    {
        _translationProvider = translationProvider;
        _translationProvider.ExecuteOnLanguageChanged(() =>
        {
            NotifyOfPropertyChange(nameof(Name));
        });
    }

    public override void UpdateBreaches(IEnumerable<BreachScannerBreach> breaches, string email, string lastCheck, bool hadBreach)
    {
        base.UpdateBreaches(breaches, email, lastCheck, hadBreach);
        ShowList = breaches.Any();
    }
}
