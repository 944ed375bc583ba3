/*
 * Declares async calls to list dark web monitor subscriptions and breaches, create a primary
 * subscription, and try enabling subscriptions.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Models.UcpDarkWebMonitor;

namespace LorbeRel.Infrastructure.Api;

public interface IUcpDarkWebMonitorApiClient
{
    Task<DarkWebMonitorSubscriptionCoreModel[]> GetSubscriptions();
    Task<DarkWebMonitorSubscriptionCoreModel> CreatePrimarySubscription(bool isEnabled);
    Task<DarkWebMonitorBreachCoreModel[]> GetBreaches();
    Task<bool> TryEnableSubscriptions();
}
