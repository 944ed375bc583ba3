namespace LorbeRel.Core.Models.ThreatProtection.Initiator;

public static class DemandTypeExtensions
{
    /// <summary>
    /// The protocol-change demands explain a switch of VPN protocol and get the large dialog; the
    /// others fit the small one.
    /// </summary>
    public static bool ShouldShowLargeDialog(this DemandType demand) => demand switch
    {
        DemandType.OpenVpnTcpToValsaLia => true,
        DemandType.OpenVpnUdpToValsaLia => true,
        DemandType.OpenVpnTcpToAutomaticValsaLia => true,
        DemandType.OpenVpnUdpToAutomaticValsaLia => true,
        DemandType.ProtocolNoLongerAvailable => true,
        _ => false
    };
}
