using LorbeRel.Core.Models.WinDivert;
using LorbeRel.WinDivert.Utils.Model;

namespace LorbeRel.Service.ThreatProtection;

/// <summary>
/// The WinDivert driver Threat Protection installs.
/// </summary>
public interface IThreatProtectionWinDivertControl
{
    WinDivertType DetectWinDivert();

    ServiceDescriptor GetInstalledWinDivert();

    string GetInstallDirectory();
}
