/*
 * A set of asynchronous queries, one per switch. All but three answer with a bool;
 * GetRecentInteractionsTrackerLimit answers with an int and GetDisabledLanguages with a string
 * array. Every member takes a cancellation token that defaults to none, so callers may leave it
 * out. IsGrpcUnidirectionalEnabled and IsGrpcBidirectionalEnabled have the same signatures as on
 * ILorbeRelServiceFeatureConfig, so one class implementing both interfaces can serve each with a
 * single method.
 */
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.FeatureConfig;

/// <summary>
/// Named feature switches read from the feature configuration.
/// </summary>
public interface IFeatureConfigFacade
{
    Task<bool> IsIpInfoIconEnabled(CancellationToken ct = default);

    Task<bool> IsMFAEnabled(CancellationToken ct = default);

    Task<bool> IsAppDeprecated(CancellationToken ct = default);

    Task<bool> IsBreachScannerEnabled(CancellationToken ct = default);

    Task<bool> IsUpdaterServiceEnabled(CancellationToken ct = default);

    Task<bool> IsSecurityScoreEnabled(CancellationToken ct = default);

    Task<bool> ShouldShowUpdateReleaseNotes(CancellationToken ct = default);

    Task<bool> ShouldShowPatchUpdateReleaseNotes(CancellationToken ct = default);

    Task<bool> IsNewDarkWebMonitorEnabled(CancellationToken ct = default);

    Task<bool> IsManageSubButtonShowedForActiveUser(CancellationToken ct = default);

    Task<bool> IsDarkWebMonitorEnabled(CancellationToken ct = default);

    Task<bool> IsConnectionFlowForSidepanelEnabled(CancellationToken ct = default);

    Task<bool> ShouldShowUpdateRestartNotifications(CancellationToken ct = default);

    Task<bool> ShouldShowPatchUpdateRestartNotifications(CancellationToken ct = default);

    Task<bool> IsUcpDarkWebMonitorEnabled(CancellationToken ct = default);

    Task<bool> IsTelioCriticalEventHandlingEnabled(CancellationToken ct = default);

    Task<bool> IsSilentBackgroundUpdateEnabled(CancellationToken ct = default);

    Task<bool> IsSailyBannerEnabled(CancellationToken ct = default);

    Task<bool> IsRestartFlowAllowed(CancellationToken ct = default);

    Task<bool> IsOnboardingEnabled(CancellationToken ct = default);

    Task<bool> IsNewAuthFlowEnabled(CancellationToken ct = default);

    Task<bool> IsIndiaDiscontinuationNotificationEnabled(CancellationToken ct = default);

    Task<bool> IsGrpcUnidirectionalEnabled(CancellationToken ct = default);

    Task<bool> IsGrpcBidirectionalEnabled(CancellationToken ct = default);

    Task<bool> IsEvriLixTabEnabled(CancellationToken ct = default);

    Task<bool> IsEvriLixEnabledForPaidUsersOnly(CancellationToken ct = default);

    Task<bool> IsBackgroundUpdateEnabled(CancellationToken ct = default);

    /// <summary>
    /// This is the only numeric switch, and the signature puts no bound on the number, so callers
    /// have to cope with zero or negative results themselves.
    /// </summary>
    Task<int> GetRecentInteractionsTrackerLimit(CancellationToken ct = default);

    /// <summary>
    /// The result is an array, so it can be empty; callers that loop over it need no special case
    /// for none.
    /// </summary>
    Task<string[]> GetDisabledLanguages(CancellationToken ct = default);

    Task<bool> DedicatedIPUpsellBannerEnabled(CancellationToken ct = default);

    Task<bool> DedicatedIPNewUpsellEnabled(CancellationToken ct = default);
}
