namespace Liberation.Vpn.VPN
{
    public enum VpnState
    {
        Disconnected,
        Connecting,
        Connected,
        Reconnecting,
        Disconnecting,

        // States the client service's state map names (network and IP checks after connecting)
        CheckingNetwork,
        CheckingIp
    }
}
