/*
 * A smaller dark web monitor provider over the UcpDarkWebMonitor models: it lists subscriptions,
 * creates the primary one and enables subscriptions.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Models.UcpDarkWebMonitor;

namespace LorbeRel.Core.Interfaces.UcpDarkWebMonitor;

public interface IDarkWebMonitorInfoProvider
{
    Task<DarkWebMonitorSubscription[]> GetSubscriptions();

    Task<bool> CreatePrimarySubscription(bool enabled);

    Task<bool> EnableSubscriptions();
}
