/*
 * Gives async access to dark web monitor subscriptions: listing them, creating the primary one,
 * acknowledging breaches, managing additional email subscriptions, and enabling or disabling the
 * subscriptions.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Models.DarkWebMonitor;

namespace LorbeRel.Core.Interfaces.DarkWebMonitor;

public interface IDarkWebMonitorInfoProvider
{
    Task<DarkWebMonitorSubscription[]> GetSubscriptions();

    Task<bool> CreatePrimarySubscription(bool enabled);

    /// <summary>
    /// A breach is identified by both its source id and the subscription id, and the bool reports
    /// whether the acknowledgement took effect.
    /// </summary>
    Task<bool> TryAcknowledgeBreach(int sourceId, int subscriptionId);

    Task<DarkWebMonitorSubscriptionActionResult> CreateAdditionalSubscription(bool isEnabled, string newEmail);

    Task<DarkWebMonitorSubscriptionActionResult> UpdateAdditionalSubscription(int id, bool enabled, string newEmail, string verificationCode);

    Task DeleteAdditionalSubscription(int id);

    Task<bool> EnableSubscriptions();

    Task<bool> DisableSubscriptions();
}
