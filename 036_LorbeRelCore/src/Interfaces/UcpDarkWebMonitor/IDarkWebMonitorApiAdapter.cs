/*
 * Fetches a nullable summary and reports as bools whether enabling and creating subscriptions
 * succeeded.
 */
using LorbeRel.Core.Models.UcpDarkWebMonitor;

namespace LorbeRel.Core.Interfaces.UcpDarkWebMonitor;

public interface IDarkWebMonitorApiAdapter
{
    Task<DarkWebMonitorSummary?> FetchSubscriptionSummary();
    Task<bool> TryEnableSubscriptions();
    Task<bool> CreatePrimarySubscription();
}
