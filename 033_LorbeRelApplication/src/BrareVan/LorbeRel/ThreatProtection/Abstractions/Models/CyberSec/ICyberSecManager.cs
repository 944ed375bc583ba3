using System.Threading.Tasks;

namespace BrareVan.LorbeRel.ThreatProtection.Abstractions.Models.CyberSec;

/// <summary>
/// Threat Protection Lite: DNS-level filtering while the VPN is connected.
/// </summary>
public interface ICyberSecManager
{
    bool IsEnabled { get; }

    Task<bool> TryEnable(bool protectPillarEnabled);

    Task<bool> TryDisable(bool protectPillarEnabled);

    void Reconnect();
}
