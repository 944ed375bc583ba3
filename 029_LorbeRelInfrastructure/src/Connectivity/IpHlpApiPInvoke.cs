using System.Runtime.InteropServices;
using Vanara.PInvoke;

namespace LorbeRel.Infrastructure.Connectivity;

#nullable disable
/// <summary>Contains information that specifies the state of a Transmission Control Protocol (TCP) connection.</summary>
[PInvokeData("tcpmib.h", MSDNShortId = "36364854-caa8-4652-be8e-f741b36d9fd7")]
internal struct MIB_TCPROW
{
    /// <summary>State of the TCP connection. This member can be one of the state values.</summary>
    internal MIB_TCP_STATE dwState;

    /// <summary>Local IPv4 address for this TCP connection.</summary>
    internal uint dwLocalAddr;

    /// <summary>Local port number for this TCP connection. The port number is stored in the first 16 bits of this DWORD-sized field.</summary>
    internal uint dwLocalPort;

    /// <summary>Remote IPv4 address for this TCP connection.</summary>
    internal uint dwRemoteAddr;

    /// <summary>Value of the remote port number for this TCP connection. The port number is stored in the first 16 bits of this DWORD-sized field.</summary>
    internal uint dwRemotePort;
}

/// <summary>
/// Values follow the native MIB_TCP_STATE order starting at 1, so members must not be reordered or
/// inserted.
/// </summary>
[PInvokeData("IpHlpApi.h", MSDNShortId = "cc669305")]
internal enum MIB_TCP_STATE
{
    MIB_TCP_STATE_CLOSED = 1,
    MIB_TCP_STATE_LISTEN,
    MIB_TCP_STATE_SYN_SENT,
    MIB_TCP_STATE_SYN_RCVD,
    MIB_TCP_STATE_ESTAB,
    MIB_TCP_STATE_FIN_WAIT1,
    MIB_TCP_STATE_FIN_WAIT2,
    MIB_TCP_STATE_CLOSE_WAIT,
    MIB_TCP_STATE_CLOSING,
    MIB_TCP_STATE_LAST_ACK,
    MIB_TCP_STATE_TIME_WAIT,
    /// <summary>
    /// Setting a row to DELETE_TCB through SetTcpEntry is the state used to end a connection.
    /// </summary>
    MIB_TCP_STATE_DELETE_TCB
}

/// <summary>
/// Raw imports from iphlpapi.dll; the struct layouts above must match the native ones exactly.
/// </summary>
internal static class IpHlpApiPInvoke
{
    /// <summary>
    /// https://msdn.microsoft.com/en-us/library/windows/desktop/aa363869(v=vs.85).aspx
    /// </summary>
    [DllImport("iphlpapi.dll", ExactSpelling = true)]
    [PInvokeData("iphlpapi.h", MSDNShortId = "5916f66d-3c85-406d-b6f9-6c1c84161be4")]
    internal static extern Win32Error SetTcpEntry(in MIB_TCPROW pTcpRow);

    /// <summary>
    /// Takes the destination as an IPv4 address in a uint in network byte order; zero return means
    /// success.
    /// </summary>
    [DllImport("iphlpapi.dll", SetLastError = true)]
    internal static extern int GetBestInterface(uint destAddr, out uint bestIfIndex);

    /// <summary>
    /// The handle must be released with CancelMibChangeNotify2, and the callback delegate must stay
    /// referenced while registered, or the native side calls a collected delegate.
    /// </summary>
    [DllImport("iphlpapi.dll", SetLastError = true)]
    internal static extern Win32Error NotifyRouteChange2(Ws2_32.ADDRESS_FAMILY addressFamily, IpHlpApi.PIPINTERFACE_CHANGE_CALLBACK callback, [In, Optional] nint callerContext, bool initialNotification, out nint notificationHandle);
}
#nullable restore
