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

        /// <summary>
        /// The form the client service uses: the credentials answer the tunnel's login request
        /// (OpenVPN asks for them over its management interface).
        /// </summary>
        public VpnConnection(string vpnConfig, string username, string password, string protocol) : this(vpnConfig)
        {
            Username = username;
            Password = password;
            Protocol = protocol;
        }

        public string VpnConfig { get; }
        public string Username { get; }
        public string Password { get; }
        public string Protocol { get; }
        public string[] DnsHosts { get; set; }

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
