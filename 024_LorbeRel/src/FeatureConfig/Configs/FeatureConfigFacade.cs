/*
 * Exposes each flag and setting of LorbeRelFeatureConfig as a task-returning method for
 * IFeatureConfigFacade callers. Every method reads _config.CurrentValue at call time and wraps the
 * value in an already completed Task via Task.FromResult, so no method uses its cancellation
 * token. Because CurrentValue is read on each call rather than cached, a reloaded options value
 * shows up on the next call without recreating the facade. The options monitor is the only state
 * the class holds.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Shared;

namespace LorbeRel.FeatureConfig.Configs;

using LorbeRelFeatureConfig = LorbeRel.Core.Models.Settings.LorbeRelFeatureConfig;

/// <summary>
/// Marked obsolete in favour of injecting IOptionsMonitor&lt;LorbeRelFeatureConfig&gt; directly,
/// which gives the same CurrentValue reads without the Task wrapping; the members here still work
/// unchanged.
/// </summary>
[Obsolete("WVPN-18284. Use IOptionsMonitor<LorbeRelFeatureConfig> directly")]
public class FeatureConfigFacade : IFeatureConfigFacade
{
    /// <summary>
    /// All values come from this monitor's CurrentValue, so the class keeps no copy of the settings
    /// that could go stale.
    /// </summary>
    private readonly IOptionsMonitor<LorbeRelFeatureConfig> _config;

    public FeatureConfigFacade(IOptionsMonitor<LorbeRelFeatureConfig> config)
    {
        _config = config;
    }

    /// <summary>
    /// The returned task is already complete, so awaiting it continues synchronously, and a
    /// cancelled token still yields the flag.
    /// </summary>
    public Task<bool> IsMFAEnabled(CancellationToken ct = default) => Task.FromResult(_config.CurrentValue.MFAEnabled);

    public Task<bool> IsReferAFriendEnabled(CancellationToken ct = default) => Task.FromResult(_config.CurrentValue.ReferAFriendEnabled);

    public Task<bool> IsFendatoEnabled(CancellationToken ct = default) => Task.FromResult(_config.CurrentValue.FendatoEnabled);

    public Task<bool> IsAppDeprecated(CancellationToken ct = default) => Task.FromResult(_config.CurrentValue.AppDeprecated);

    /// <summary>
    /// Method and property names differ here: the answer comes from ServiceRestartCheckEnabled.
    /// </summary>
    public Task<bool> IsRestartFlowAllowed(CancellationToken ct = default) => Task.FromResult(_config.CurrentValue.ServiceRestartCheckEnabled);

    public Task<bool> ShouldShowUpdateReleaseNotes(CancellationToken ct = default) => Task.FromResult(_config.CurrentValue.ShowUpdateReleaseNotes);

    public Task<bool> ShouldShowPatchUpdateReleaseNotes(CancellationToken ct = default) => Task.FromResult(_config.CurrentValue.ShowPatchUpdateReleaseNotes);

    public Task<bool> IsFendatoWorkerEnabled(CancellationToken ct = default) => Task.FromResult(_config.CurrentValue.FendatoWorkerEnabled);

    public Task<bool> IsProcessMonitoringEnabled(CancellationToken ct = default) => Task.FromResult(_config.CurrentValue.ProcessMonitoringEnabled);

    /// <summary>
    /// Reads ShowCreditCardExpiredMessage, which is named differently from the method.
    /// </summary>
    public Task<bool> IsExpiredCreditCardMessageEnabled(CancellationToken ct = default) => Task.FromResult(_config.CurrentValue.ShowCreditCardExpiredMessage);

    public Task<bool> UseMsToolkitNotificationToasts(CancellationToken ct = default) => Task.FromResult(_config.CurrentValue.UseMsToolkitNotificationToasts);

    public Task<bool> IsSilentBackgroundUpdateEnabled(CancellationToken ct = default) => Task.FromResult(_config.CurrentValue.SilentBackgroundUpdateEnabled);

    /// <summary>
    /// Returned as configured with no bounds check, so a zero or negative limit reaches callers as
    /// is.
    /// </summary>
    public Task<int> GetRecentInteractionsTrackerLimit(CancellationToken ct = default) => Task.FromResult(_config.CurrentValue.RecentInteractionsTrackerLimit);

    /// <summary>
    /// Lowercases the whole comma-separated list before splitting, so "EN,De" gives ["en","de"].
    /// Entries are not trimmed, so "en, de" gives "en" and " de". An empty string gives one empty
    /// entry.
    /// </summary>
    public Task<string[]> GetDisabledLanguages(CancellationToken ct = default) =>
        Task.FromResult(_config.CurrentValue.DisabledLanguages.ToLowerInvariant().Split(','));

    /// <summary>
    /// The endpoint string is handed back as configured, with no format check.
    /// </summary>
    public Task<string> NoNetDetectionEndpoint(CancellationToken ct = default) => Task.FromResult(_config.CurrentValue.NoNetDetectionEndpoint);

    public Task<bool> ServerListCompactFormatEnabled(CancellationToken ct = default) => Task.FromResult(_config.CurrentValue.ServerListCompactFormatEnabled);

    /// <inheritdoc cref="IFeatureConfigFacade.ScheduledAppStartEnabled" />
    public Task<bool> ScheduledAppStartEnabled(CancellationToken ct = default) => Task.FromResult(_config.CurrentValue.ScheduledAppStartEnabled);

    /// <inheritdoc cref="IFeatureConfigFacade.IsDefaultRegisterFlowEnabled" />
    public Task<bool> IsDefaultRegisterFlowEnabled(CancellationToken ct = default) => Task.FromResult(_config.CurrentValue.IsDefaultRegisterFlowEnabled);

    /// <inheritdoc cref="IFeatureConfigFacade.IsTelioCriticalEventHandlingEnabled" />
    public Task<bool> IsTelioCriticalEventHandlingEnabled(CancellationToken ct = default) => Task.FromResult(_config.CurrentValue.IsTelioCriticalEventHandlingEnabled);

    /// <inheritdoc cref="IFeatureConfigFacade.RotateDomainsForNetworkStatusCheck" />
    public Task<bool> RotateDomainsForNetworkStatusCheck(CancellationToken ct = default) => Task.FromResult(_config.CurrentValue.RotateDomainsForNetworkStatusCheck);

    /// <inheritdoc cref="IFeatureConfigFacade.NetworkStatusCheckRequestTimeoutMs" />
    public Task<int> NetworkStatusCheckRequestTimeoutMs(CancellationToken ct = default) => Task.FromResult(_config.CurrentValue.NetworkStatusCheckRequestTimeoutMs);

    /// <inheritdoc cref="IFeatureConfigFacade.NetworkStatusCheckTimeoutMs" />
    public Task<int> NetworkStatusCheckTimeoutMs(CancellationToken ct = default) => Task.FromResult(_config.CurrentValue.NetworkStatusCheckTimeoutMs);

    /// <inheritdoc cref="IFeatureConfigFacade.NetworkStatusCheckRetryCount" />
    public Task<int> NetworkStatusCheckRetryCount(CancellationToken ct = default) => Task.FromResult(_config.CurrentValue.NetworkStatusCheckRetryCount);

    /// <summary>
    /// The new upsell and the upsell banner are separate properties, so they can be switched on or
    /// off independently.
    /// </summary>
    public Task<bool> DedicatedIPNewUpsellEnabled(CancellationToken ct = default) => Task.FromResult(_config.CurrentValue.DedicatedIPNewUpsellEnabled);

    public Task<bool> DedicatedIPUpsellBannerEnabled(CancellationToken ct = default) => Task.FromResult(_config.CurrentValue.DedicatedIPUpsellBannerEnabled);

    public Task<bool> DeeplinkOriginValidationEnabled(CancellationToken ct = default) => Task.FromResult(_config.CurrentValue.DeeplinkOriginValidationEnabled);

    /// <summary>
    /// Reads IpInfoIconEnabled; only the method carries the Is prefix.
    /// </summary>
    public Task<bool> IsIpInfoIconEnabled(CancellationToken ct = default) => Task.FromResult(_config.CurrentValue.IpInfoIconEnabled);

    public Task<bool> IsBreachScannerEnabled(CancellationToken ct = default) => Task.FromResult(_config.CurrentValue.BreachScannerEnabled);

    public Task<bool> IsUpdaterServiceEnabled(CancellationToken ct = default) => Task.FromResult(_config.CurrentValue.UpdaterServiceEnabled);

    public Task<bool> IsSecurityScoreEnabled(CancellationToken ct = default) => Task.FromResult(_config.CurrentValue.SecurityScoreEnabled);

    public Task<bool> IsNewDarkWebMonitorEnabled(CancellationToken ct = default) => Task.FromResult(_config.CurrentValue.NewDarkWebMonitorEnabled);

    public Task<bool> IsManageSubButtonShowedForActiveUser(CancellationToken ct = default) => Task.FromResult(_config.CurrentValue.ManageSubButtonShowedForActiveUser);

    /// <summary>
    /// This is one of three dark web monitor flags, alongside NewDarkWebMonitorEnabled and
    /// UcpDarkWebMonitorEnabled. Each reads its own property, and none is derived from another.
    /// </summary>
    public Task<bool> IsDarkWebMonitorEnabled(CancellationToken ct = default) => Task.FromResult(_config.CurrentValue.DarkWebMonitorEnabled);

    public Task<bool> IsConnectionFlowForSidepanelEnabled(CancellationToken ct = default) => Task.FromResult(_config.CurrentValue.ConnectionFlowForSidepanelEnabled);

    public Task<bool> ShouldShowUpdateRestartNotifications(CancellationToken ct = default) => Task.FromResult(_config.CurrentValue.ShowUpdateRestartNotifications);

    /// <summary>
    /// Patch-update restart notifications have their own property, separate from the update one
    /// above. This mirrors the release-notes pair earlier in the class.
    /// </summary>
    public Task<bool> ShouldShowPatchUpdateRestartNotifications(CancellationToken ct = default) => Task.FromResult(_config.CurrentValue.ShowPatchUpdateRestartNotifications);

    public Task<bool> IsUcpDarkWebMonitorEnabled(CancellationToken ct = default) => Task.FromResult(_config.CurrentValue.UcpDarkWebMonitorEnabled);

    public Task<bool> IsSailyBannerEnabled(CancellationToken ct = default) => Task.FromResult(_config.CurrentValue.SailyBannerEnabled);

    public Task<bool> IsOnboardingEnabled(CancellationToken ct = default) => Task.FromResult(_config.CurrentValue.OnboardingEnabled);

    public Task<bool> IsNewAuthFlowEnabled(CancellationToken ct = default) => Task.FromResult(_config.CurrentValue.NewAuthFlowEnabled);

    public Task<bool> IsIndiaDiscontinuationNotificationEnabled(CancellationToken ct = default) => Task.FromResult(_config.CurrentValue.IndiaDiscontinuationNotificationEnabled);

    /// <summary>
    /// Both gRPC getters read properties named with CommunicationEnabled. Unidirectional and
    /// bidirectional are separate flags, and nothing here stops both being on.
    /// </summary>
    public Task<bool> IsGrpcUnidirectionalEnabled(CancellationToken ct = default) => Task.FromResult(_config.CurrentValue.GrpcUnidirectionalCommunicationEnabled);

    public Task<bool> IsGrpcBidirectionalEnabled(CancellationToken ct = default) => Task.FromResult(_config.CurrentValue.GrpcBidirectionalCommunicationEnabled);

    public Task<bool> IsEvriLixTabEnabled(CancellationToken ct = default) => Task.FromResult(_config.CurrentValue.EvriLixTabEnabled);

    /// <summary>
    /// Read independently of EvriLixTabEnabled; nothing in this class ties one flag to the other.
    /// </summary>
    public Task<bool> IsEvriLixEnabledForPaidUsersOnly(CancellationToken ct = default) => Task.FromResult(_config.CurrentValue.EvriLixEnabledForPaidUsersOnly);

    /// <summary>
    /// BackgroundUpdateEnabled is a different property from SilentBackgroundUpdateEnabled, which
    /// IsSilentBackgroundUpdateEnabled reads.
    /// </summary>
    public Task<bool> IsBackgroundUpdateEnabled(CancellationToken ct = default) => Task.FromResult(_config.CurrentValue.BackgroundUpdateEnabled);
}
