using System;
using Liberation.Vpn.OpenVpn.Management.Interfaces;
using Liberation.Vpn.VPN;

namespace Liberation.Vpn.OpenVpn.Management
{
    /// <summary>
    /// Picks the failures out of the management interface's notifications.
    /// </summary>
    public sealed class ManagementStreamErrorsParser : IManagementStreamErrorsParser
    {
        public VpnErrorType? Parse(string line)
        {
            if (string.IsNullOrEmpty(line))
            {
                return null;
            }

            // The server refused the username/password, or the process gave up after it did.
            if (line.StartsWith(">PASSWORD:Verification Failed", StringComparison.Ordinal)
                || (line.StartsWith(">STATE:", StringComparison.Ordinal) && line.Contains(",auth-failure", StringComparison.Ordinal)))
            {
                return VpnErrorType.AuthenticationFailure;
            }

            if (line.StartsWith(">FATAL:", StringComparison.Ordinal))
            {
                // No usable TAP adapter on the machine.
                return line.Contains("TAP-Windows adapters", StringComparison.OrdinalIgnoreCase)
                    ? VpnErrorType.NotFound
                    : VpnErrorType.UnexpectedlyDroppedConnection;
            }

            return null;
        }
    }
}
