/*
 * Wraps an inner exception, which must be non-null, showing its HRESULT as eight hex digits.
 */
using System;

namespace Liberation.Network.Firewall
{
    public class WindowsFirewallException : FirewallException
    {
        public WindowsFirewallException(Exception innerException)
            : base($"WinFW HRESULT 0x{innerException.HResult:X8}", innerException)
        { }
    }
}
