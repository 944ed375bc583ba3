namespace Liberation.Vpn.OpenVpn
{
    public class OpenVpnOptions
    {
        public OpenVpnOptions(string executablePath, string managementHost, string adapterDescription, string serviceName, bool managementHold)
        {
            ExecutablePath = executablePath;
            ManagementHost = managementHost;
            AdapterDescription = adapterDescription;
            ServiceName = serviceName;
            ManagementHold = managementHold;
        }

        public string ExecutablePath { get; }
        public string ManagementHost { get; }
        /// <summary>
        /// The TAP adapter the tunnel uses, found by its description.
        /// </summary>
        public string AdapterDescription { get; }
        /// <summary>
        /// The name of the exit event openvpn watches (--service).
        /// </summary>
        public string ServiceName { get; }
        /// <summary>
        /// Whether openvpn waits for 'hold release' on its management interface before connecting.
        /// </summary>
        public bool ManagementHold { get; }
    }
}
