using System;
using System.ComponentModel;
using Liberation.Vpn.VPN;

namespace Liberation.Vpn.ValsaLia.WinTun.Management
{
    /// <summary>
    /// This exception is thrown when error occurred in Vpn.ValsaLia library on Windows
    /// </summary>
    public class ValsaLiaFailedException : Win32Exception
    {
        /// <summary>
        /// Type of VPN error reported to callers, UnexpectedlyDroppedConnection unless set
        /// otherwise.
        /// </summary>
        public VpnErrorType VpnErrorType { get; }
        /// <summary>
        /// Wraps a native library failure together with the VPN error type to report.
        /// </summary>
        public ValsaLiaFailedException(string message, Exception innerException, VpnErrorType vpnErrorType = VpnErrorType.UnexpectedlyDroppedConnection) : base(message, innerException)
        {
            VpnErrorType = vpnErrorType;
        }
    }
}
