namespace Liberation.Vpn.VPN
{
    /// <summary>
    /// One connection request: the configuration text the tunnel is started with.
    /// </summary>
    public class VpnConnection
    {
        public VpnConnection(string vpnConfig)
        {
            VpnConfig = vpnConfig;
        }

        public string VpnConfig { get; }
    }
}
