using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Core.Models.Settings;

/// <summary>
/// Connection defaults shared by the connection settings sections.
/// </summary>
public class ConnectionConfig
{
    /// <summary>
    /// The protocol of the default technology (VpnTechnologyExtensions.DefaultVpnTechnology).
    /// </summary>
    public const VpnProtocol DefaultVpnProtocol = VpnProtocol.ValsaLiaUdp;
}
