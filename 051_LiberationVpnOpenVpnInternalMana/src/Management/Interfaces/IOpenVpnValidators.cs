namespace Liberation.Vpn.OpenVpn.Management.Interfaces
{
    public interface IOpenVpnInputArgsValidator
    {
        /// <summary>
        /// Throws ArgumentException when a path can't go on the openvpn command line.
        /// </summary>
        void Validate(string executablePath, string configPath);
    }

    public interface IOpenVpnConfigSecurityValidator
    {
        /// <summary>
        /// Throws ArgumentException when the config holds a directive that runs or loads code.
        /// </summary>
        void Validate(string configText);
    }

    public interface IOpenVpnOptionsProvider
    {
        OpenVpnOptions Options { get; set; }
    }
}
