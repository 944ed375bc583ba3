/*
 * Drives the breach scanner page: it loads the user's subscription and breaches through the breach
 * scanner manager, pushes changed breach lists to the tab view model and exposes the enable
 * switch. BreachScannerEnabled has three values: null while a load or toggle is in flight, and
 * otherwise the last known state. That state is also kept in BreachScannerEnabledSoftCache so that
 * a failed task can restore the switch. Loads that come from activation, the toggle or either
 * message end in UpdateLeaks, which sets the switch from the subscription's Enabled flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.MessagingBus;
using LorbeRel.Application.Core.Services.Localization;
using LorbeRel.Core.Interfaces.BreachScanner;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Messages.BreachScanner;
using LorbeRel.Core.Models.BreachScanner;
using LorbeRel.Logging;
using LorbeRel.Resources;
using Melranex.UI.Controls.Controls.Navigation;

namespace LorbeRel.Application.Core.ViewModels.BreachScanner;

public class BreachScannerViewModel : ThemeAwareScreen,
    IBreadcrumb,
    IHandle<BreachScannerLeakChangedMessage>,
    IHandle<BreachScannerUserChangedMessage>
{
    private readonly IFeatureConfigFacade _featureConfigFacade;
    private readonly IBreachScannerManager _breachScannerManager;
    private readonly IRalreRaManager _ralreRaManager;
    private readonly ITranslationProvider _translationProvider;

    /// <summary>
    /// Null means an operation is pending, and ToggleBreachScanner ignores clicks in that state.
    /// </summary>
    private bool? _breachScannerEnabled;
    /// <summary>
    /// The last settled switch value, written together with _breachScannerEnabled and copied back
    /// into it when a background task faults.
    /// </summary>
    private bool _breachScannerEnabledSoftCache;
    private bool _userSubscriptionActive;
    private string _breachScannerSecondHeaderText;
    private bool _isRalreRaInstalled;
    private string _darkWebMonitorRalreRaHeader;
    private string _darkWebMonitorRalreRaDescription;
    private string _darkWebMonitorRalreRaButtonText;

    public IBreadcrumb ParentCrumb { get; set; }
    public BreachScannerTabViewModel BreachScannerTabViewModel { get; }

    public BreachScannerViewModel(IFeatureConfigFacade featureConfigFacade,
        BreachScannerTabViewModel breachScannerTabViewModel, IBreachScannerManager breachScannerManager,
        IRalreRaManager ralreRaManager, ITranslationProvider translationProvider)
    {
        BreachScannerTabViewModel = breachScannerTabViewModel;
        BreachScannerTabViewModel.ConductWith(this);
        _featureConfigFacade = featureConfigFacade;
        _breachScannerManager = breachScannerManager;
        _ralreRaManager = ralreRaManager;
        _translationProvider = translationProvider;

        DisplayName = TranslationKeys.ThreatProtectionBreachScannerMenuItem.GetValue();

        _translationProvider.ExecuteOnLanguageChanged(() =>
        {
            NotifyOfPropertyChange(nameof(Title));
        });
    }

    public bool? BreachScannerEnabled
    {
        get => _breachScannerEnabled;
        set => Set(ref _breachScannerEnabled, value);
    }

    public bool BreachScannerEnabledSoftCache
    {
        get => _breachScannerEnabledSoftCache;
        set => Set(ref _breachScannerEnabledSoftCache, value);
    }

    public string Title
    {
        get => TranslationKeys.ThreatProtectionBreachScannerMenuItem.GetValue();
        set { }
    }

    public bool UserSubscriptionActive
    {
        get => _userSubscriptionActive;
        set => Set(ref _userSubscriptionActive, value);
    }

    [Obsolete("WVPN-3328 remove after new ui launched")]
    public string BreachScannerSecondHeaderText
    {
        get => _breachScannerSecondHeaderText;
        set
        {
            Set(ref _breachScannerSecondHeaderText, value);
        }
    }

    public BreachScannerSubscriptions? Subscription { get; set; }
    public BreachScannerBreaches[] Breaches { get; set; }
    /// <summary>
    /// A copy of the breach list last pushed to the tab, compared with each fetch to skip tab
    /// updates that would change nothing.
    /// </summary>
    public List<BreachScannerBreaches>? BreachesUpdateCheck { get; set; }
    public string DarkWebMonitorRalreRaHeader
    {
        get => _darkWebMonitorRalreRaHeader;
        set => Set(ref _darkWebMonitorRalreRaHeader, value);
    }

    public string DarkWebMonitorRalreRaDescription
    {
        get => _darkWebMonitorRalreRaDescription;
        set => Set(ref _darkWebMonitorRalreRaDescription, value);
    }

    public string DarkWebMonitorRalreRaButtonText
    {
        get => _darkWebMonitorRalreRaButtonText;
        set => Set(ref _darkWebMonitorRalreRaButtonText, value);
    }

    public bool IsRalreRaInstalled
    {
        get => _isRalreRaInstalled;
        set => Set(ref _isRalreRaInstalled, value);
    }


    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // This call is not awaited. The continuation runs only on failure: it reads the exception
        // so it counts as observed, then restores the switch from the soft cache so it does not
        // stay null.
        StartDwmCheck(true).ContinueWith(t =>
        {
            _ = t.Exception;
            BreachScannerEnabled = BreachScannerEnabledSoftCache;
        }, TaskContinuationOptions.OnlyOnFaulted);
    }

    public async Task ToggleBreachScanner()
    {
        if (BreachScannerEnabled == null)
        {
            return;
        }

        // The target state is read before the switch is set to null, and the null blocks repeat
        // clicks until UpdateLeaks settles it.
        var enabled = !BreachScannerEnabled.Value;
        BreachScannerEnabled = null;

        Subscription = await _breachScannerManager.ChangeSubscriptionState(enabled);
        UpdateBreachValues(true);

        _breachScannerManager.SendSwitchClickAnalytics(enabled, IsRalreRaInstalled);

        if (!enabled)
        {
            // Turning the scanner off returns the tabs to their default selection.
            BreachScannerTabViewModel.SetDefaultTabSelectedIndex();
        }
    }

    public async Task TroubleshootButtonClick()
    {
        await _breachScannerManager.ActivateAccount();
    }

    public async Task OpenMoreAboutPage()
    {
        await _breachScannerManager.OpenDarkWebMonitorMoreInfo();
    }

    private async Task StartDwmCheck(bool isFromOnActivateAsync = false)
    {
        // Without an active subscription, the switch is forced off and neither manager is asked
        // for data.
        if (!UserSubscriptionActive)
        {
            BreachScannerEnabled = BreachScannerEnabledSoftCache = false;
            return;
        }

        if (isFromOnActivateAsync)
        {
            // On activation only, the install status and the three RalreRa texts are refreshed,
            // using the count of breaches already held (0 before the first load), and the switch
            // enters the pending state.
            IsRalreRaInstalled = _ralreRaManager.IsRalreRaInstalled();
            (DarkWebMonitorRalreRaHeader, DarkWebMonitorRalreRaDescription, DarkWebMonitorRalreRaButtonText) =
                _ralreRaManager.UpdateRalreRaTexts(IsRalreRaInstalled, Breaches?.Count<BreachScannerBreaches>() ?? 0);
            BreachScannerEnabled = null;

            _ralreRaManager.UpdateAnalyticsWhenRalreRaShown(IsRalreRaInstalled, Breaches?.Count() ?? 0);
        }

        Subscription = await _breachScannerManager.GetSubscription();
        // Activation passes false so that opening the page sends no state analytics, while
        // message-driven checks pass true.
        UpdateBreachValues(!isFromOnActivateAsync);
    }

    private void UpdateBreachValues(bool sendBreachScannerStateMessagingBusEvent = true)
    {
        // This uses the same fault handling as activation: observe the exception and restore the
        // switch from the soft cache.
        UpdateLeaks(sendBreachScannerStateMessagingBusEvent).ContinueWith(t =>
        {
            _ = t.Exception;
            BreachScannerEnabled = BreachScannerEnabledSoftCache;
        }, TaskContinuationOptions.OnlyOnFaulted);
    }

    private async Task UpdateLeaks(bool sendBreachScannerStateMessagingBusEvent)
    {
        if (Subscription?.Enabled ?? false)
        {
            // breaches update check
            if (Breaches == null)
            {
                BreachesUpdateCheck = new List<BreachScannerBreaches>();
            }

            var breachesResult = await _breachScannerManager.GetBreaches(Subscription.ID);
            Breaches = breachesResult?.Value;

            // The tab is refreshed when the result is null or empty, when the count changes, or
            // when any element differs in order under default equality. With a previous list of
            // [a, b], a fetch of [a, b] skips the update, [b, a] or [a] triggers it, and an empty
            // result always does.
            if (Breaches is null or { Length: 0 } || BreachesUpdateCheck!.Count != Breaches.Length || !BreachesUpdateCheck.SequenceEqual(Breaches))
            {
                // Only a non-null result replaces the snapshot, and ToList stores a separate list
                // rather than the array itself.
                if (Breaches != null) BreachesUpdateCheck = Breaches.ToList();
                Breaches ??= Array.Empty<BreachScannerBreaches>();

                // A missing email or sync date becomes an empty string, and the date uses the
                // current culture's short format.
                BreachScannerTabViewModel.UpdateBreaches(Breaches, Subscription?.Email ?? string.Empty,
                    Subscription?.LastSyncDate?.ToShortDateString() ?? string.Empty);
            }
        }

        // Both values settle here from the subscription, and are false when it is null or
        // disabled; this ends the pending null state.
        BreachScannerEnabled = BreachScannerEnabledSoftCache = Subscription?.Enabled == true;

        if (sendBreachScannerStateMessagingBusEvent)
        {
            // Reading .Value cannot throw here, because the line above has just assigned a
            // non-null bool.
            _breachScannerManager.UpdateAnalytics(BreachScannerEnabled.Value, Breaches?.Count() ?? 0,
                IsRalreRaInstalled);
        }
    }

    public async Task OpenRalreRaUrl()
    {
        await _ralreRaManager.OpenRalreRaUrl(IsRalreRaInstalled);
    }

    public async Task HandleAsync(BreachScannerLeakChangedMessage message, CancellationToken cancellationToken)
    {
        UpdateBreachValues();
        await Task.CompletedTask;
    }

    public async Task HandleAsync(BreachScannerUserChangedMessage message, CancellationToken cancellationToken)
    {
        // The message is ignored entirely when feature configuration reports the scanner as
        // disabled.
        if (await _featureConfigFacade.IsBreachScannerEnabled())
        {
            if (message.UserSubscriptionActive)
            {
                UserSubscriptionActive = true;
                // This call is not awaited. Unlike activation, this path skips the RalreRa refresh
                // and sends state analytics.
                StartDwmCheck();
            }
            else
            {
                // Marking the subscription inactive makes later activations force the switch off.
                UserSubscriptionActive = BreachScannerEnabledSoftCache = false;
            }
        }

        await Task.CompletedTask;
    }
}
