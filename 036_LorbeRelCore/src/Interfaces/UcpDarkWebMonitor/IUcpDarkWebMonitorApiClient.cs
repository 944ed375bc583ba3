/*
 * Three asynchronous API calls that return a nullable summary contract, a nullable created
 * subscription contract and a bool.
 */
using LorbeRel.Core.Models.UcpDarkWebMonitor;

namespace LorbeRel.Core.Interfaces.UcpDarkWebMonitor;

public interface IUcpDarkWebMonitorApiClient
{
    Task<DarkWebMonitorSubscriptionSummaryContract?> GetSubscriptionSummary();
    Task<DarkWebMonitorSubscriptionContract?> TryCreatePrimarySubscription();
    Task<bool> TryEnableSubscriptions();
}
