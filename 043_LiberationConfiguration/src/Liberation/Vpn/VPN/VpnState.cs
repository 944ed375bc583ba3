namespace Liberation.Vpn.VPN
{
    public enum VpnState
    {
        Disconnected,
        Connecting,
        Connected,
        Reconnecting,
        Disconnecting
    }
}
