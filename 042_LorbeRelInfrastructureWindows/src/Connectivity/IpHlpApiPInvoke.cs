/*
 * Declares SetTcpEntry from iphlpapi.dll; its status comes back as the Win32Error return value,
 * not through the last-error slot.
 */
using System.Runtime.InteropServices;
using Vanara.PInvoke;

namespace LorbeRel.Infrastructure.Windows.Connectivity
{
    internal static class IpHlpApiPInvoke
    {
        [PInvokeData("iphlpapi.h", MSDNShortId = "5916f66d-3c85-406d-b6f9-6c1c84161be4")]
        [DllImport("iphlpapi.dll", SetLastError = false, ExactSpelling = true)]
        internal static extern Win32Error SetTcpEntry(in MIB_TCPROW pTcpRow);
    }
}
