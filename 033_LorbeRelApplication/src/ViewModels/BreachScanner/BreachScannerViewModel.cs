/*
 * Drives the dark web monitor page: on activation it checks the user's subscription, fetches
 * breaches and pushes them to the tab view model, and it reacts to leak, user and onboarding
 * messages and to the toggle command. StartDwmCheck and EnableBreachScanner both end in
 * UpdateBreachValues, which starts UpdateLeaks without awaiting it; UpdateLeaks sets
 * BreachScannerEnabled from the subscription in its finally block. BreachScannerEnabled is null
 * while a toggle is in flight, which ToggleBreachScanner uses to drop repeat clicks.
 * BreachesUpdateCheck keeps a copy of the last breaches sent to the tabs so an identical fetch
 * does not refresh them again.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using Melranex.UI.Controls.Controls.Navigation;
using LorbeRel.Application.Commands;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Application.Extensions;
using LorbeRel.Application.Messages.Onboarding;
using LorbeRel.Core;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.BreachScanner;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Messages;
using LorbeRel.Core.Messages.BreachScanner;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.BreachScanner;
using LorbeRel.Core.Models.BreachScanner;
using LorbeRel.Resources;
using LorbeRel.Shared;
using LorbeRel.Application.Core.ViewModels.BreachScanner;

namespace LorbeRel.Application.ViewModels.BreachScanner;

public class BreachScannerViewModel : Screen, IDisposable, IBreadcrumb, IUiEventHandler<BreachScannerLeakChanged>, IUiEventHandler<BreachScannerUserChanged>, IUiEventHandler<OnboardingDarkWebMonitorToggled>
{
    private IBreadcrumb _parentCrumb;
    private readonly IFeatureConfigFacade _featureConfigFacade;
    private readonly IBreachScannerManager _breachScannerManager;
    private readonly IRalreRaManager _ralreRaManager;
    private readonly ITranslationProvider _translationProvider;
    private readonly IEventFacade _eventFacade;
    /// <summary>
    /// Three states: true, false, or null while a toggle waits for UpdateLeaks to finish.
    /// </summary>
    private bool? _breachScannerEnabled;
    /// <summary>
    /// Plain bool copy of the last known state; unlike BreachScannerEnabled it is never null, and a
    /// user change to an inactive subscription clears only this one.
    /// </summary>
    private bool _breachScannerEnabledSoftCache;
    private bool _userSubscriptionActive;
    private BreachScannerSubscriptions _subscription;
    private BreachScannerBreaches[]? _breaches;
    /// <summary>
    /// Snapshot of the breaches last sent to BreachScannerTabViewModel, compared against each new
    /// fetch in UpdateLeaks.
    /// </summary>
    private List<BreachScannerBreaches>? _breachesUpdateCheck;
    private string? _darkWebMonitorRalreRaHeader;
    private string? _darkWebMonitorRalreRaDescription;
    private string? _darkWebMonitorRalreRaButtonText;
    private bool _isRalreRaInstalled;

    public IBreadcrumb ParentCrumb
    {
        get { return _parentCrumb; }
        set
        {
            if (Equals(_parentCrumb, value)) return;
            _parentCrumb = value;
            NotifyOfPropertyChange("ParentCrumb");
        }
    }

    public BreachScannerTabViewModel BreachScannerTabViewModel { get; }

    public BreachScannerViewModel(
        IFeatureConfigFacade featureConfigFacade,
        BreachScannerTabViewModel breachScannerTabViewModel,
        IBreachScannerManager breachScannerManager,
        IRalreRaManager ralreRaManager,
        ITranslationProvider translationProvider,
        IEventFacade eventFacade,
        ICommandFactory commandFactory)
    {
        BreachScannerTabViewModel = breachScannerTabViewModel;
        // ConductWith ties the tab view model's activation and deactivation to this screen's.
        BreachScannerTabViewModel.ConductWith(this);
        _featureConfigFacade = featureConfigFacade;
        _breachScannerManager = breachScannerManager;
        _ralreRaManager = ralreRaManager;
        _translationProvider = translationProvider;
        // Title is re-read from the translation on each get, so this handler only needs to raise a
        // notification; Dispose removes it.
        _translationProvider.ExecuteOnLanguageChanged(HandleLanguageChanged);
        _eventFacade = eventFacade;

        ToggleBreachScannerCommand = commandFactory.Create("ToggleBreachScannerCommand", ToggleBreachScanner);
    }

    public bool? BreachScannerEnabled
    {
        get { return _breachScannerEnabled; }
        set
        {
            if (Nullable.Equals(_breachScannerEnabled, value)) return;
            _breachScannerEnabled = value;
            NotifyOfPropertyChange("BreachScannerEnabled");
        }
    }

    public bool BreachScannerEnabledSoftCache
    {
        get { return _breachScannerEnabledSoftCache; }
        set
        {
            if (_breachScannerEnabledSoftCache == value) return;
            _breachScannerEnabledSoftCache = value;
            NotifyOfPropertyChange("BreachScannerEnabledSoftCache");
        }
    }

    public string Title
    {
        get
        {
            return TranslationKeys.DarkWebMonitorTitle.GetValue();
        }
        set
        {
            if (string.Equals(Title, value, StringComparison.Ordinal)) return;
            NotifyOfPropertyChange("Title");
        }
    }

    public bool UserSubscriptionActive
    {
        get { return _userSubscriptionActive; }
        set
        {
            if (_userSubscriptionActive == value) return;
            _userSubscriptionActive = value;
            NotifyOfPropertyChange("UserSubscriptionActive");
        }
    }

    public BreachScannerSubscriptions Subscription
    {
        get { return _subscription; }
        set
        {
            if (Equals(_subscription, value)) return;
            _subscription = value;
            NotifyOfPropertyChange("Subscription");
        }
    }

    public BreachScannerBreaches[] Breaches
    {
        get { return _breaches; }
        set
        {
            if (Equals(_breaches, value)) return;
            _breaches = value;
            NotifyOfPropertyChange("Breaches");
        }
    }

    public List<BreachScannerBreaches>? BreachesUpdateCheck
    {
        get { return _breachesUpdateCheck; }
        set
        {
            if (Equals(_breachesUpdateCheck, value)) return;
            _breachesUpdateCheck = value;
            NotifyOfPropertyChange("BreachesUpdateCheck");
        }
    }

    public string? DarkWebMonitorRalreRaHeader
    {
        get { return _darkWebMonitorRalreRaHeader; }
        set
        {
            if (string.Equals(_darkWebMonitorRalreRaHeader, value, StringComparison.Ordinal)) return;
            _darkWebMonitorRalreRaHeader = value;
            NotifyOfPropertyChange("DarkWebMonitorRalreRaHeader");
        }
    }

    public string? DarkWebMonitorRalreRaDescription
    {
        get { return _darkWebMonitorRalreRaDescription; }
        set
        {
            if (string.Equals(_darkWebMonitorRalreRaDescription, value, StringComparison.Ordinal)) return;
            _darkWebMonitorRalreRaDescription = value;
            NotifyOfPropertyChange("DarkWebMonitorRalreRaDescription");
        }
    }

    public string? DarkWebMonitorRalreRaButtonText
    {
        get { return _darkWebMonitorRalreRaButtonText; }
        set
        {
            if (string.Equals(_darkWebMonitorRalreRaButtonText, value, StringComparison.Ordinal)) return;
            _darkWebMonitorRalreRaButtonText = value;
            NotifyOfPropertyChange("DarkWebMonitorRalreRaButtonText");
        }
    }

    public bool IsRalreRaInstalled
    {
        get { return _isRalreRaInstalled; }
        set
        {
            if (_isRalreRaInstalled == value) return;
            _isRalreRaInstalled = value;
            NotifyOfPropertyChange("IsRalreRaInstalled");
        }
    }

    public IAsyncRelayCommand ToggleBreachScannerCommand { get; }

    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // Passing true makes StartDwmCheck also send the shown analytics, which the other caller
        // skips.
        return StartDwmCheck(isFromOnActivateAsync: true);
    }

    /// <summary>
    /// A click while a previous toggle has left the state null is ignored. UpdateLeaks sets it back
    /// to a concrete value when it finishes.
    /// </summary>
    private async Task ToggleBreachScanner(CancellationToken ct)
    {
        if (BreachScannerEnabled == null)
        {
            return;
        }

        // Computed before the state is cleared to null, since the null would otherwise lose the
        // current value.
        bool enabled = !BreachScannerEnabled.Value;
        BreachScannerEnabled = null;
        IUserJourneyEvent userJourneyEvent;
        if (!enabled)
        {
            userJourneyEvent = new BreachScannerToggledOff();
        }
        else
        {
            userJourneyEvent = new BreachScannerToggledOn();
        }

        _eventFacade.PublishAndForget(userJourneyEvent);
        // The analytics task is not awaited; it is handed to SafeIgnore and the subscription
        // change starts right away.
        _breachScannerManager.SendSwitchClickAnalytics(enabled, IsRalreRaInstalled).SafeIgnore();
        await EnableBreachScanner(enabled);
    }

    private async Task EnableBreachScanner(bool enabled)
    {
        // The manager returns the resulting subscription, which UpdateLeaks then reads to decide
        // whether to fetch breaches and what enabled state to report.
        Subscription = await _breachScannerManager.ChangeSubscriptionState(enabled);
        UpdateBreachValues();
        if (!enabled)
        {
            // After switching off, the tabs go back to their default selection.
            BreachScannerTabViewModel.SetDefaultTabSelectedIndex();
        }
    }

    public void SubscribeNowButtonClick()
    {
        // Only users without an active subscription get the modal; for subscribed users the click
        // does nothing.
        if (!UserSubscriptionActive)
        {
            _breachScannerManager.ShowUnsubscribedUserModal();
        }
    }

    public async Task OpenMoreAboutPage()
    {
        await _breachScannerManager.OpenDarkWebMonitorMoreInfo();
    }

    public async Task OpenRalreRaUrl()
    {
        _eventFacade.Publish(new BreachScannerRalreRaUrlClicked()).SafeIgnore();
        await _ralreRaManager.OpenRalreRaUrl(IsRalreRaInstalled);
    }

    public Task Handle(BreachScannerLeakChanged message, CancellationToken cancellationToken)
    {
        UpdateBreachValues();
        return Task.CompletedTask;
    }

    public async Task Handle(BreachScannerUserChanged message, CancellationToken cancellationToken)
    {
        // With the feature turned off, user changes leave this page's state untouched.
        if (!await _featureConfigFacade.IsBreachScannerEnabled(cancellationToken))
        {
            return;
        }
        if (message.UserSubscriptionActive)
        {
            UserSubscriptionActive = true;
            // Not awaited, so the handler returns before the subscription and breaches are
            // fetched.
            StartDwmCheck().SafeIgnore();
        }
        else
        {
            UserSubscriptionActive = false;
            // BreachScannerEnabled is left as it was; StartDwmCheck sets both to false when it
            // next runs without an active subscription.
            BreachScannerEnabledSoftCache = false;
        }
    }

    public async Task Handle(OnboardingDarkWebMonitorToggled notification, CancellationToken cancellationToken)
    {
        // The onboarding toggle is applied here only when the new dark web monitor is off; the
        // command is not involved, so BreachScannerEnabled is not set to null first and no click
        // analytics are sent.
        if (!await _featureConfigFacade.IsNewDarkWebMonitorEnabled(cancellationToken))
        {
            await EnableBreachScanner(notification.IsEnabled);
        }
    }

    private void HandleLanguageChanged(object? sender, EventArgs? e)
    {
        NotifyOfPropertyChange("Title");
    }

    private async Task StartDwmCheck(bool isFromOnActivateAsync = false)
    {
        // Without an active subscription nothing is fetched and the switch reads off; the chained
        // assignment sets both flags.
        if (!UserSubscriptionActive)
        {
            BreachScannerEnabled = (BreachScannerEnabledSoftCache = false);
            return;
        }
        IsRalreRaInstalled = _ralreRaManager.IsRalreRaInstalled();
        // Breaches is null before the first fetch, so the texts are then built for zero breaches;
        // Item1 to Item3 go to header, description and button text.
        var valueTuple = _ralreRaManager.UpdateRalreRaTexts(IsRalreRaInstalled, Breaches?.Length ?? 0);
        DarkWebMonitorRalreRaHeader = valueTuple.Item1;
        DarkWebMonitorRalreRaDescription = valueTuple.Item2;
        DarkWebMonitorRalreRaButtonText = valueTuple.Item3;
        if (isFromOnActivateAsync)
        {
            _ralreRaManager.UpdateAnalyticsWhenRalreRaShown(IsRalreRaInstalled, Breaches?.Length ?? 0).SafeIgnore();
        }
        // The subscription is fetched after the texts are set, so the texts use the breach count
        // from the previous fetch.
        Subscription = await _breachScannerManager.GetSubscription();
        UpdateBreachValues();
    }

    private void UpdateBreachValues()
    {
        // UpdateLeaks runs without being awaited, so callers continue before breaches arrive and
        // before BreachScannerEnabled leaves null.
        UpdateLeaks().SafeIgnore();
    }

    private async Task UpdateLeaks()
    {
        try
        {
            // A null or disabled subscription skips the fetch entirely.
            if (Subscription?.Enabled ?? false)
            {
                if (Breaches == null)
                {
                    // On the first fetch the snapshot starts empty so the comparison below has a
                    // list to count.
                    BreachesUpdateCheck = new List<BreachScannerBreaches>();
                }
                Breaches = await _breachScannerManager.GetBreaches();
                // Unchanged needs a non-empty result equal element by element to the snapshot.
                // Example: snapshot [a, b] and fetch [a, b] skip the tab update; fetch [a, c] or
                // an empty result goes through and replaces the snapshot.
                bool unchanged = Breaches != null && Breaches.Length != 0 && BreachesUpdateCheck.Count == Breaches.Length && BreachesUpdateCheck.SequenceEqual(Breaches);
                if (!unchanged)
                {
                    if (Breaches != null)
                    {
                        BreachesUpdateCheck = Breaches.ToList();
                    }
                    if (Breaches == null)
                    {
                        // A null fetch is replaced by an empty array, so the tabs get an empty
                        // list and later counts read zero; the snapshot keeps its old contents in
                        // that case.
                        Breaches = Array.Empty<BreachScannerBreaches>();
                    }
                    string email = Subscription?.Email ?? string.Empty;
                    DateTime? lastSyncDate = Subscription?.LastSyncDate;
                    // A missing email or sync date becomes an empty string rather than null for
                    // the tabs.
                    string lastCheck = lastSyncDate?.ToShortDateStringLocalised() ?? string.Empty;
                    BreachScannerTabViewModel.UpdateBreaches(Breaches, email, lastCheck);
                }
            }
        }
        finally
        {
            // This runs even when the subscription is disabled or null, or the fetch fails, which
            // ends any toggle in flight with a concrete value.
            bool enabled = Subscription?.Enabled ?? false;
            BreachScannerEnabledSoftCache = enabled;
            BreachScannerEnabled = enabled;
            // Value cannot throw here because the line above just assigned a bool.
            _breachScannerManager.UpdateAnalyticsContext(BreachScannerEnabled.Value).SafeIgnore();
        }
    }

    public void Dispose()
    {
        _translationProvider.StopExecutingOnLanguageChanged(HandleLanguageChanged);
    }
}
