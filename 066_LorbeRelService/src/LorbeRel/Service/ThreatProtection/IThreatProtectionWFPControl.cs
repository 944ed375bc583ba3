using System.Threading.Tasks;

namespace LorbeRel.Service.ThreatProtection;

/// <summary>
/// The WFP rule Threat Protection needs.
/// </summary>
public interface IThreatProtectionWFPControl
{
    Task<bool> EnableWFPRule();

    Task DisableWFPRule();
}
