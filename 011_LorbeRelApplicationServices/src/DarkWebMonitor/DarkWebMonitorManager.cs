/*
 * Keeps an in-memory cache of the user's dark web monitor subscriptions and the email and breach
 * counts derived from them. Each method that changes subscriptions on the provider, acknowledges a
 * breach or refreshes ends with SyncLocalCacheWithApi. That method replaces the cache only when
 * the fetched list is non-empty and differs, then saves meta state and publishes change events.
 * The enabled flag and meta state are mirrored into app settings, and user changes are forwarded
 * as events when someone is logged in.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.DarkWebMonitor;
using LorbeRel.Core.Interfaces.InAppNotifications;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Messages;
using LorbeRel.Core.Messages.DarkWebMonitor;
using LorbeRel.Core.Messages.Dialog;
using LorbeRel.Core.Models;
using LorbeRel.Core.Models.DarkWebMonitor;
using LorbeRel.Core.Models.Notifications.DarkWebMonitor;
using LorbeRel.Core.Models.Notifications.Popups;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Shared;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using LorbeRel.Core.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using BrareVan.LorbeRel.Shell.Abstractions;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.Startup;

namespace LorbeRel.Application.Services.DarkWebMonitor;

public class DarkWebMonitorManager(
    IDarkWebMonitorInfoProvider darkWebMonitorInfoProvider,
    IAppSettingsManager settings,
    IEventFacade eventFacade,
    IBrowser browser,
    IRemoteConfigSettingsManager settingsManager,
    ICurrentUser currentUser,
    ILogger<DarkWebMonitorManager> logger,
    IInAppNotificationService inAppNotificationService)
    : IDarkWebMonitorManager, IOnUserChange, IOnUserStatusChange,
        IEventHandler<DarkWebMonitorClearRequested>, INotificationHandler<DarkWebMonitorClearRequested>
{
    /// <summary>
    /// Starting value of the added-emails count, which UpdateAnalyticsContext reports until the
    /// first successful sync overwrites it.
    /// </summary>
    private const int AddedEmailsCountMinimum = 1;

    private readonly IDarkWebMonitorInfoProvider _darkWebMonitorInfoProvider = darkWebMonitorInfoProvider;
    private readonly IAppSettingsManager _settings = settings;
    private readonly IEventFacade _eventFacade = eventFacade;
    private readonly IBrowser _browser = browser;
    private readonly IRemoteConfigSettingsManager _settingsManager = settingsManager;
    private readonly ICurrentUser _currentUser = currentUser;
    private readonly ILogger<DarkWebMonitorManager> _logger = logger;
    private readonly IInAppNotificationService _inAppNotificationService = inAppNotificationService;
    private int _addedEmailsCount = AddedEmailsCountMinimum;
    private int _activeBreachesCount;
    /// <summary>
    /// Replaced as a whole by UpdateSubscriptions or SetSubscriptions and not modified in place
    /// here; GetCachedSubscriptions hands out this same array.
    /// </summary>
    private DarkWebMonitorSubscription[] _subscriptions = Array.Empty<DarkWebMonitorSubscription>();

    /// <summary>
    /// When the provider call fails, this returns false and announces the feature as disabled,
    /// whichever state was requested, and settings are left untouched. On success the setting is
    /// saved and the resubscription and new-state events are published without being awaited.
    /// </summary>
    public async Task<bool> TryToggleFeature(bool isEnabled)
    {
        var isStateChanged = await TryChangeSubscriptionState(isEnabled);
        if (!isStateChanged)
        {
            _logger.LogDebug(
                "Toggle Dark Web Monitor state to {newStateFlag} failed. Setting UI feature state to disabled...",
                isEnabled);

            _eventFacade
                .PublishAsync(new DarkWebMonitorStateChanged(enabled: false))
                .SafeIgnore();

            return false;
        }

        SaveFeatureStateToSettings(isEnabled);

        _eventFacade
            .PublishAsync(new NotificationCenterResubscribed())
            .SafeIgnore();

        _eventFacade
            .PublishAsync(new DarkWebMonitorStateChanged(isEnabled))
            .SafeIgnore();

        return true;
    }

    public async Task<DarkWebMonitorSubscription?> GetSubscriptionByEmail(string email)
    {
        // The cache is tried first. A miss triggers a sync and a second lookup, which still yields
        // null if the provider has no matching subscription or returned an empty list.
        var subscription = _subscriptions.GetSubscriptionByEmail(email);
        if (subscription != null)
        {
            return subscription;
        }

        await SyncLocalCacheWithApi();

        return _subscriptions.GetSubscriptionByEmail(email);
    }

    public DarkWebMonitorSubscription[] GetCachedSubscriptions()
    {
        return _subscriptions;
    }

    public async Task OpenDarkWebMonitorMoreInfo()
    {
        var darkWebLearnMoreUrl = await _settingsManager.GetDarkWebMonitorUrl();
        await _browser.Open(darkWebLearnMoreUrl);
    }

    /// <summary>
    /// Syncs before answering and then writes the answer to settings; a missing subscription for
    /// the current user counts as disabled.
    /// </summary>
    public async Task<bool> IsEnabled(CancellationToken token = default)
    {
        await SyncLocalCacheWithApi();
        var subscription = _subscriptions.GetSubscriptionByEmail(_currentUser.User.Email);
        var subscriptionEnabled = subscription?.IsEnabled ?? false;

        SaveFeatureStateToSettings(subscriptionEnabled);

        return subscriptionEnabled;
    }

    public void ShowUnsubscribedUserModal()
    {
        _logger.LogInformation("User is not subscribed, not allowing to enable Dark Web Monitor");
        // Users whose VPN subscription is not yet activated get the onboarding dialog, and
        // everyone else gets the empty add-email dialog; the publish is not awaited.
        _ = _eventFacade.PublishAsync(new ModalDialogShowRequested(
            _currentUser.IsNotYetActivatedVpnSubscription()
                ? DialogService.OnboardingDwm
                : DialogService.DwmAddEmailEmptyState, "dwm_sub_dialog", _currentUser.User.Email));
    }

    public async Task<DarkWebMonitorSubscriptionActionResult> CreateAdditionalSubscription(string newEmail)
    {
        // New additional subscriptions start disabled; UpdateAdditionalSubscription enables one
        // once the verification code is supplied.
        var subscriptionsResult = await _darkWebMonitorInfoProvider.CreateAdditionalSubscription(isEnabled: false, newEmail);
        await SyncLocalCacheWithApi();

        return subscriptionsResult;
    }

    public async Task<DarkWebMonitorSubscriptionActionResult> UpdateAdditionalSubscription(string email,
        int subscriptionId, string verificationCode)
    {
        var subscriptionsResult = await _darkWebMonitorInfoProvider
            .UpdateAdditionalSubscription(subscriptionId, enabled: true, email, verificationCode);
        await SyncLocalCacheWithApi();

        return subscriptionsResult;
    }

    public async Task DeleteAdditionalSubscription(int subId, string email)
    {
        await _darkWebMonitorInfoProvider.DeleteAdditionalSubscription(subId);
        // Local notifications for the email are removed after the provider delete and before the
        // cache refresh.
        _inAppNotificationService.DeleteDarkWebMonitorNotifications(email);
        await SyncLocalCacheWithApi();
    }

    /// <summary>
    /// Uses the cached counts, so before any successful sync it reports one email and zero
    /// breaches.
    /// </summary>
    public Task UpdateAnalyticsContext(bool enabled)
    {
        return _eventFacade.PublishAsync(
            new DarkWebMonitorAnalyticsContextUpdated(
                enabled: enabled,
                new DarkWebMonitorEnabledMetaState(_addedEmailsCount, _activeBreachesCount)));
    }

    public async Task RefreshBreaches()
    {
        await SyncLocalCacheWithApi();
    }

    /// <summary>
    /// When UpdateSubscriptions reports no change, nothing is saved or published. Otherwise meta
    /// state is saved before the two events go out, so settings already hold the new counts when
    /// they are published.
    /// </summary>
    public async Task SyncLocalCacheWithApi()
    {
        if (!await UpdateSubscriptions())
        {
            return;
        }

        SaveEnabledFeatureMetaState();
        await _eventFacade.PublishAsync(new DarkWebMonitorCachedSubscriptionsChanged()).ConfigureAwait(false);
        await _eventFacade.PublishAsync(new ActiveBreachCountChanged(_activeBreachesCount)).ConfigureAwait(false);
    }

    public async Task Handle(DarkWebMonitorClearRequested notification, CancellationToken cancellationToken)
    {
        // The breach is acknowledged first, so the sync that follows picks up the provider's state
        // after the acknowledgement.
        await _darkWebMonitorInfoProvider.TryAcknowledgeBreach(notification.SourceId, notification.SubscriptionId);
        await SyncLocalCacheWithApi();
    }
    
    /// <summary>
    /// Both user hooks ignore the passed user and read the injected current user instead.
    /// </summary>
    public Task OnUserChanged(User user, CancellationToken cancellationToken)
    {
        return PublishUserChangedMessage(_currentUser, cancellationToken);
    }

    public Task OnUserStatusChanged(User user, CancellationToken cancellationToken)
    {
        return PublishUserChangedMessage(_currentUser, cancellationToken);
    }

    /// <summary>
    /// Calls to this method are removed at compile time unless DEBUG or QA is defined. It swaps the
    /// cache without recomputing the counts.
    /// </summary>
    [Conditional("DEBUG"), Conditional("QA")]
    internal void SetSubscriptions(DarkWebMonitorSubscription[] subscriptions)
    {
        _subscriptions = subscriptions;
    }
    
    private async Task PublishUserChangedMessage(ICurrentUser currentUser, CancellationToken cancellationToken)
    {
        // Nothing is published when no user is logged in; the event carries whether the VPN
        // subscription is active.
        if (currentUser.IsLoggedIn())
        {
            await _eventFacade.PublishAsync(
                new DarkWebMonitorUserChanged(
                    currentUser.IsVpnSubscriptionActive()),
                cancellationToken);
        }
    }

    private async Task<bool> TryChangeSubscriptionState(bool isEnabled)
    {
        // Goes through GetSubscriptionByEmail, so a cache miss forces a sync first.
        var localSubscription = await GetSubscriptionByEmail(_currentUser.User.Email);

        // A primary subscription is created only when enabling and none exists for the current
        // email. Otherwise all subscriptions are enabled or disabled together; for example,
        // disabling with no subscription still calls DisableSubscriptions.
        if (localSubscription == null && isEnabled)
        {
            return await _darkWebMonitorInfoProvider.CreatePrimarySubscription(enabled: true);
        }

        return isEnabled
            ? await _darkWebMonitorInfoProvider.EnableSubscriptions()
            : await _darkWebMonitorInfoProvider.DisableSubscriptions();
    }

    private async Task<bool> UpdateSubscriptions()
    {
        var subscriptions = await _darkWebMonitorInfoProvider.GetSubscriptions();
        // Compared by content: each fetch is a new array.
        if (subscriptions.IsEmpty() || System.Text.Json.JsonSerializer.Serialize(subscriptions) == System.Text.Json.JsonSerializer.Serialize(_subscriptions))
        {
            return false;
        }

        // explicit thread-safe update
        Interlocked.Exchange(ref _subscriptions, subscriptions);

        UpdateMetaFieldsCounts();

        return true;
    }

    /// <summary>
    /// Recomputes both counts from the newly swapped array, keeping them in step with the cache.
    /// </summary>
    private void UpdateMetaFieldsCounts()
    {
        _addedEmailsCount = _subscriptions.GetMonitoredSubscriptionsCount();
        _activeBreachesCount = _subscriptions.GetActiveBreachesCount();
    }

    private void SaveFeatureStateToSettings(bool isEnabled)
    {
        // The flag and the meta state are written in separate saves. Disabling clears the meta
        // state to null, while enabling writes it only if the cached subscription for the current
        // user is itself enabled.
        _settings.Save(set => set.DarkWebMonitorEnabled = isEnabled);

        if (isEnabled)
        {
            SaveEnabledFeatureMetaState();
        }
        else
        {
            _settings.Save(set => set.DarkWebMonitorEnabledMetaState = null);
        }
    }

    // Only save meta state for Dark Web Monitor feature if it's enabled for the current user
    private void SaveEnabledFeatureMetaState()
    {
        var subscription = _subscriptions.GetSubscriptionByEmail(_currentUser.User.Email);
        if (subscription?.IsEnabled != true)
        {
            return;
        }

        _settings.Save(set =>
        {
            // Existing meta state is updated in place; a new object is created only when none is
            // stored.
            if (set.DarkWebMonitorEnabledMetaState is not null)
            {
                set.DarkWebMonitorEnabledMetaState.Emails = _addedEmailsCount;
                set.DarkWebMonitorEnabledMetaState.Leaks = _activeBreachesCount;
            }
            else
            {
                set.DarkWebMonitorEnabledMetaState = new DarkWebMonitorEnabledMetaState(_addedEmailsCount, _activeBreachesCount);
            }
        });
    }
}
