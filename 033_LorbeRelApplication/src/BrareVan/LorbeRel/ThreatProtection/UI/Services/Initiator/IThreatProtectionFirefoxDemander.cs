using System.Threading.Tasks;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models.Initiator;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Initiator;

/// <summary>
/// Asks the user to restart Firefox before web protection can start.
/// </summary>
public interface IThreatProtectionFirefoxDemander
{
    Task<DemandType> QueryDemandApplies();

    Task<DemandType> AgreeWithDemand();
}
