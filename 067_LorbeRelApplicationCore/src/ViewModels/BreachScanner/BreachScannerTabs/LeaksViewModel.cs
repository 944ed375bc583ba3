/*
 * Tab listing found leaks, with an info bar, the user's details and a count badge. UpdateBreaches
 * first refreshes the inherited collection and then derives every displayed value from its
 * arguments. The hadBreach flag alone picks the info bar texts and the icon state, while the list,
 * badge visibility and badge number come from the breaches sequence.
 */
using System.Collections.Generic;
using System.Linq;
using Melranex.UI.Controls.Controls;
using Melranex.UI.Controls.Controls.Icons;
using Melranex.UI.Controls.Controls.Tab;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.Services.Localization;
using LorbeRel.Resources;

namespace LorbeRel.Application.Core.ViewModels.BreachScanner.BreachScannerTabs;

public class LeaksViewModel : BaseLeakViewModel, ITabItemWithNumberBadge
{
    private readonly ITranslationProvider _translationProvider;

    private string _infoBarTitle;
    private string _infoBarSubTitle;
    private string _userEmail;
    private string _userLastCheck;
    private int _badgeValue;
    private bool _hideBadge;
    private bool _hadBreach;
    private State _iconState;

    public string Name
    {
        get => TranslationKeys.ThreatProtectionBreachScannerTabTitleLeaks.GetValue();
        set { }
    }

    public bool ShowIcon { get; set; }
    public IconTypes IconType { get; set; }

    public int BadgeValue
    {
        get => _badgeValue;
        set => Set(ref _badgeValue, value);
    }
    public bool HideBadge
    {
        get => _hideBadge;
        set => Set(ref _hideBadge, value);
    }
    /// <summary>
    /// BadgeState and ToolTipText are plain auto-properties and, unlike the properties above, raise
    /// no change notification.
    /// </summary>
    public State BadgeState { get; set; }
    public string ToolTipText { get; set; }

    public string InfoBarTitle
    {
        get => _infoBarTitle;
        set => Set(ref _infoBarTitle, value);
    }

    public string InfoBarSubTitle
    {
        get => _infoBarSubTitle;
        set => Set(ref _infoBarSubTitle, value);
    }

    public string UserEmail
    {
        get => _userEmail;
        set => Set(ref _userEmail, value);
    }

    public string UserLastCheck
    {
        get => _userLastCheck;
        set => Set(ref _userLastCheck, value);
    }

    public bool HadBreach
    {
        get => _hadBreach;
        set => Set(ref _hadBreach, value);
    }
    public State IconState
    {
        get => _iconState;
        set => Set(ref _iconState, value);
    }

    public LeaksViewModel(ITranslationProvider translationProvider)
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

        // The info bar follows hadBreach rather than the count, so a true flag with an empty
        // sequence still shows the leak-found title in the error state.
        if (hadBreach)
        {
            InfoBarTitle = TranslationKeys.ThreatProtectionBreachScannerLeaksLeakFoundTitle.GetValue();
            // Cleared so that a subtitle from an earlier no-leak update does not linger.
            InfoBarSubTitle = string.Empty;
            IconState = State.Error;
        }
        else
        {
            InfoBarTitle = TranslationKeys.ThreatProtectionBreachScannerLeaksNoLeaksTitle.GetValue();
            InfoBarSubTitle = TranslationKeys.ThreatProtectionBreachScannerLeaksNoLeaksSubtitle.GetValue();
            IconState = State.Success;
        }

        HadBreach = hadBreach;

        UserEmail = email;
        UserLastCheck = lastCheck;
        // Each of these lines enumerates breaches again, so a lazily evaluated query runs once per
        // call. For 3 breaches the result is ShowList true, HideBadge false and BadgeValue 3; for
        // none it is false, true and 0.
        ShowList = breaches.Any();
        HideBadge = !breaches.Any();
        BadgeValue = breaches.Count();
    }
}
