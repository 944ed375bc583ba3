// Stand-in for the Vanara.PInvoke.IpHlpApi package (see IpHlpApi.cs): the TCP table and route-change
// members the parts call, laid out as iphlpapi.h declares them.
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using static Vanara.PInvoke.Ws2_32;

namespace Vanara.PInvoke
{
    public static partial class IpHlpApi
    {
        /// <summary>The callback NotifyRouteChange2 calls on a route change.</summary>
        [UnmanagedFunctionPointer(CallingConvention.Winapi)]
        public delegate void PIPINTERFACE_CHANGE_CALLBACK(IntPtr CallerContext, IntPtr Row, MIB_NOTIFICATION_TYPE NotificationType);

        public enum MIB_NOTIFICATION_TYPE
        {
            MibParameterNotification,
            MibAddInstance,
            MibDeleteInstance,
            MibInitialNotification,
        }

        /// <summary>One IPv4 TCP connection with its owning process.</summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct MIB_TCPROW2
        {
            public uint dwState;
            public IN_ADDR dwLocalAddr;
            public uint dwLocalPort;
            public IN_ADDR dwRemoteAddr;
            public uint dwRemotePort;
            public uint dwOwningPid;
            public uint dwOffloadState;
        }

        /// <summary>The IPv4 TCP connection table, read out of the native buffer.</summary>
        public class MIB_TCPTABLE2
        {
            public MIB_TCPROW2[] table = Array.Empty<MIB_TCPROW2>();
        }

        [DllImport(Lib, EntryPoint = "GetTcpTable2")]
        private static extern uint GetTcpTable2Native(IntPtr TcpTable, ref uint SizePointer, [MarshalAs(UnmanagedType.Bool)] bool Order);

        /// <summary>Reads the whole IPv4 TCP table; a failure throws, as the package does.</summary>
        public static MIB_TCPTABLE2 GetTcpTable2(bool Order) =>
            new MIB_TCPTABLE2 { table = ReadTable<MIB_TCPROW2>(GetTcpTable2Native, Order) };
    }
}
