/*
 * Keeps the current dark web monitor state, refreshes it from the API and enables the feature for
 * the current user. Every state change goes through TryUpdateState, which swaps CurrentState under
 * an async lock. It publishes update events only when the state really changed. When the app is
 * deprecated or the VPN subscription is inactive, refreshes store a disabled state without calling
 * the API.
 */
namespace LorbeRel.Application.Services.UcpDarkWebMonitor;

using System;
using System.Threading.Tasks;
using LorbeRel.Core;
using LorbeRel.Core.Interfaces.UcpDarkWebMonitor;
using LorbeRel.Core.Models.Notifications.Popups;
using LorbeRel.Core.Models.Notifications.UcpDarkWebMonitor;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.UcpDarkWebMonitor;
using LorbeRel;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using Microsoft.Extensions.Options;
using LorbeRel.Core.Concurrency;
using LorbeRel.FeatureConfig;
using LorbeRel.Core.Models.Notifications.Popups;
using LorbeRel.Core.Models.Notifications.UcpDarkWebMonitor;
using LorbeRelFeatureConfig = LorbeRel.Core.Models.Settings.LorbeRelFeatureConfig;

public sealed class DarkWebMonitorManager : IDarkWebMonitorManager
{
    /// <summary>
    /// Guards reads and writes of CurrentState across concurrent async callers.
    /// </summary>
    private readonly AsyncLock _asyncLock = new();
    private readonly IDarkWebMonitorApiAdapter _apiAdapter;
    private readonly ICurrentUser _currentUser;
    private readonly IEventFacade _eventFacade;
    private readonly IOptionsMonitor<LorbeRelFeatureConfig> _featureConfig;

    public DarkWebMonitorManager(
        IDarkWebMonitorApiAdapter apiAdapter,
        ICurrentUser currentUser,
        IEventFacade eventFacade,
        IOptionsMonitor<LorbeRelFeatureConfig> featureConfig)
    {
        _apiAdapter = apiAdapter;
        _currentUser = currentUser;
        _eventFacade = eventFacade;
        _featureConfig = featureConfig;
        CurrentState = DarkWebMonitorState.Empty;
    }

    public DarkWebMonitorState CurrentState { get; private set; }

    /// <summary>
    /// Returns false without doing any work while the current state has not expired. Once it has
    /// expired, a disabled state is stored if the feature is unavailable; otherwise the API is
    /// queried.
    /// </summary>
    public async Task<bool> TryRefreshState()
    {
        if (!CurrentState.IsExpired(DateTimeOffset.UtcNow))
        {
            return false;
        }

        if (!IsFeatureAvailable())
        {
            var disabledState = new DarkWebMonitorState(false, null);
            return await TryUpdateState(disabledState);
        }

        return await TryForceRefreshState();
    }

    /// <summary>
    /// Skips the expiry check, so it always calls the API.
    /// </summary>
    public async Task<bool> TryForceRefreshState()
    {
        var newSummary = await _apiAdapter.FetchSubscriptionSummary();
        var newState = new DarkWebMonitorState(EffectiveIsEnabled(newSummary), newSummary);
        return await TryUpdateState(newState);
    }

    public async Task<bool> TryEnableFeature()
    {
        bool isPrimary;
        using (await _asyncLock.LockAsync())
        {
            // The ordinal comparison is case-sensitive. With no summary the primary email is null,
            // so a non-null user email leads to creating a primary subscription.
            isPrimary = string.Equals(CurrentState.Summary?.PrimaryEmail, _currentUser.User.Email, StringComparison.Ordinal);
        }

        if (isPrimary)
        {
            return await _apiAdapter.TryEnableSubscriptions();
        }

        return await _apiAdapter.CreatePrimarySubscription();
    }

    public async Task Reset()
    {
        await TryUpdateState(DarkWebMonitorState.Empty);
    }

    private bool IsFeatureAvailable()
    {
        return !_featureConfig.CurrentValue.AppDeprecated && _currentUser.IsVpnSubscriptionActive();
    }

    /// <summary>
    /// Enabled only when the feature is available and the summary reports at least one monitored
    /// email; a null summary counts as zero.
    /// </summary>
    private bool EffectiveIsEnabled(DarkWebMonitorSummary? newSummary)
    {
        return IsFeatureAvailable() && (newSummary?.MonitoredEmails ?? 0) > 0;
    }

    private async Task<bool> TryUpdateState(DarkWebMonitorState candidate)
    {
        DarkWebMonitorState oldState;
        using (await _asyncLock.LockAsync())
        {
            oldState = CurrentState;

            // An equal candidate only refreshes the validation time and returns false, so no
            // events fire.
            if (oldState == candidate)
            {
                CurrentState = oldState with { LastValidatedUtc = DateTimeOffset.UtcNow };
                return false;
            }

            CurrentState = candidate with { LastValidatedUtc = DateTimeOffset.UtcNow };
        }

        // Published after the lock is released, so handlers run without it held. The events carry
        // the candidate as it was passed in, not the stamped copy.
        await PublishEvents(oldState, candidate);

        return true;
    }

    private async Task PublishEvents(DarkWebMonitorState oldState, DarkWebMonitorState newState)
    {
        await _eventFacade.PublishAsync(new DarkWebMonitorStateUpdated(newState));

        // The values are compared as nullables, so a change from null to false also triggers a
        // resubscribe.
        if (oldState.EffectiveIsEnabled != newState.EffectiveIsEnabled)
        {
            await _eventFacade.PublishAsync(new NotificationCenterResubscribed());
        }
    }
}
