namespace LorbeRel.Core.Models.Meshnet.Demander;

public static class MeshnetDemandTypeExtensions
{
    /// <summary>
    /// The demands that disconnect the VPN for a specialty server, switch the protocol or reconnect
    /// the VPN get the large dialog (under either generation's name); every other demand gets the
    /// small one.
    /// </summary>
    public static bool ShouldShowLargeDialog(this MeshnetDemandType demand)
    {
        return demand is MeshnetDemandType.NeedToDisconnectVpnForSpecialtyServerConnect
            or MeshnetDemandType.DisconnectOrStayConnected
            or MeshnetDemandType.DisconnectOrStayConnectedAutoProtocol
            or MeshnetDemandType.NeedToSwitchWindowsProtocol
            or MeshnetDemandType.ChangeProtocolToAuto
            or MeshnetDemandType.NeedToReconnectToVpn
            or MeshnetDemandType.ReconnectToVpn
            or MeshnetDemandType.ReconnectToVpnAndChangeProtocolToAuto;
    }
}
