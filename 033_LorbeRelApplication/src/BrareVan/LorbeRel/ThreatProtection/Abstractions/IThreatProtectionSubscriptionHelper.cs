using System.Threading.Tasks;

namespace BrareVan.LorbeRel.ThreatProtection.Abstractions;

public interface IThreatProtectionSubscriptionHelper
{
    /// <summary>
    /// True when the user's subscription covers threat protection and not the VPN.
    /// </summary>
    Task<bool> IsTPOnlySubscription();
}
