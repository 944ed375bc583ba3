/*
 * A Win32Exception subtype for ValsaLia failures that also carries a VpnErrorType, which defaults
 * to IncorrectInputData when the code throwing it passes none.
 */
using Liberation.Vpn.VPN;
using System;
using System.ComponentModel;

namespace Liberation.Vpn.ValsaLia.Management
{
    public class ValsaLiaFailedException : Win32Exception
    {
        public VpnErrorType VpnErrorType { get; }

        public ValsaLiaFailedException(string message, Exception innerException, VpnErrorType vpnErrorType = VpnErrorType.IncorrectInputData)
            : base(message, innerException)
        {
            VpnErrorType = vpnErrorType;
        }
    }
}
