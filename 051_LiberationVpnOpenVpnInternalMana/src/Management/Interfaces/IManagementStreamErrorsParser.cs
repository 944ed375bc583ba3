using Liberation.Vpn.VPN;

namespace Liberation.Vpn.OpenVpn.Management.Interfaces
{
    public interface IManagementStreamErrorsParser
    {
        /// <summary>
        /// The error one management line reports, or null when it reports none.
        /// </summary>
        VpnErrorType? Parse(string line);
    }
}
