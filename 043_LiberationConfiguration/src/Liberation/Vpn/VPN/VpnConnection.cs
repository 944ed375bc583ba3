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

        /// <summary>
        /// The caller's own request object, carried with the connection and cast back by the
        /// client service (a VpnConnectionProxy or ConnectionRequest).
        /// </summary>
        public object Tag { get; set; }

        /// <summary>
        /// Whether this connection goes through a meshnet exit node.
        /// </summary>
        public bool ExitNodeConnection { get; set; }
    }
}
