/*
 * Gives application-level control of the dark web monitor: toggling the feature, syncing a local
 * cache with the API, refreshing breaches, managing additional email subscriptions, and showing
 * related UI and analytics context.
 */
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Models.DarkWebMonitor;

namespace LorbeRel.Core.Interfaces.DarkWebMonitor;

public interface IDarkWebMonitorManager
{
    Task<bool> TryToggleFeature(bool isEnabled);

    Task SyncLocalCacheWithApi();

    Task RefreshBreaches();

    Task OpenDarkWebMonitorMoreInfo();

    Task<bool> IsEnabled(CancellationToken token = default);

    void ShowUnsubscribedUserModal();

    Task UpdateAnalyticsContext(bool enabled);

    /// <summary>
    /// Only the new email is passed here, while the info provider's overload also takes an enabled
    /// flag.
    /// </summary>
    Task<DarkWebMonitorSubscriptionActionResult> CreateAdditionalSubscription(string newEmail);

    Task<DarkWebMonitorSubscriptionActionResult> UpdateAdditionalSubscription(string email, int subscriptionId, string verificationCode);

    Task DeleteAdditionalSubscription(int subId, string email);

    /// <summary>
    /// Returns synchronously, unlike the other subscription lookups on this interface, which are
    /// async.
    /// </summary>
    DarkWebMonitorSubscription[] GetCachedSubscriptions();

    Task<DarkWebMonitorSubscription> GetSubscriptionByEmail(string email);
}
