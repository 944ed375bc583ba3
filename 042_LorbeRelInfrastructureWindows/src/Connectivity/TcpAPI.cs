/*
 * Managed layouts for one row of the Windows TCP table and its connection states; a row is passed
 * to SetTcpEntry as an in parameter. Field order must match the native row: state, then local
 * address and port, then remote address and port, each four bytes.
 */
using Vanara.PInvoke;

namespace LorbeRel.Infrastructure.Windows.Connectivity
{
    [PInvokeData("tcpmib.h", MSDNShortId = "36364854-caa8-4652-be8e-f741b36d9fd7")]
    internal struct MIB_TCPROW
    {
        internal MIB_TCP_STATE dwState;
        internal uint dwLocalAddr;
        internal uint dwLocalPort;
        internal uint dwRemoteAddr;
        internal uint dwRemotePort;
    }

    [PInvokeData("IpHlpApi.h", MSDNShortId = "cc669305")]
    internal enum MIB_TCP_STATE
    {
        MIB_TCP_STATE_CLOSED = 1,
        MIB_TCP_STATE_LISTEN = 2,
        MIB_TCP_STATE_SYN_SENT = 3,
        MIB_TCP_STATE_SYN_RCVD = 4,
        MIB_TCP_STATE_ESTAB = 5,
        MIB_TCP_STATE_FIN_WAIT1 = 6,
        MIB_TCP_STATE_FIN_WAIT2 = 7,
        MIB_TCP_STATE_CLOSE_WAIT = 8,
        MIB_TCP_STATE_CLOSING = 9,
        MIB_TCP_STATE_LAST_ACK = 10,
        MIB_TCP_STATE_TIME_WAIT = 11,
        MIB_TCP_STATE_DELETE_TCB = 12,
    }
}
