// Stand-in for the Vanara.PInvoke.IpHlpApi package, which NuGet does not serve here.
// Only the members the parts call; they go to iphlpapi.dll as the package's do.
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using static Vanara.PInvoke.Ws2_32;

namespace Vanara.PInvoke
{
    public static partial class IpHlpApi
    {
        private const string Lib = "iphlpapi.dll";
        private const uint ERROR_INSUFFICIENT_BUFFER = 122;

        public enum MIB_IPFORWARD_PROTO : uint
        {
            MIB_IPPROTO_OTHER = 1,
            MIB_IPPROTO_LOCAL = 2,
            MIB_IPPROTO_NETMGMT = 3,
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct MIB_IPFORWARDROW
        {
            public IN_ADDR dwForwardDest;
            public IN_ADDR dwForwardMask;
            public uint dwForwardPolicy;
            public IN_ADDR dwForwardNextHop;
            public uint dwForwardIfIndex;
            public uint dwForwardType;
            public MIB_IPFORWARD_PROTO dwForwardProto;
            public uint dwForwardAge;
            public uint dwForwardNextHopAS;
            public uint dwForwardMetric1;
            public uint dwForwardMetric2;
            public uint dwForwardMetric3;
            public uint dwForwardMetric4;
            public uint dwForwardMetric5;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct MIB_IFROW
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)] public string wszName;
            public uint dwIndex, dwType, dwMtu, dwSpeed, dwPhysAddrLen;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)] public byte[] bPhysAddr;
            public uint dwAdminStatus, dwOperStatus, dwLastChange, dwInOctets, dwInUcastPkts, dwInNUcastPkts,
                dwInDiscards, dwInErrors, dwInUnknownProtos, dwOutOctets, dwOutUcastPkts, dwOutNUcastPkts,
                dwOutDiscards, dwOutErrors, dwOutQLen, dwDescrLen;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)] public byte[] bDescr;
        }

        /// <summary>The interface table, read out of the native buffer.</summary>
        public class MIB_IFTABLE
        {
            public MIB_IFROW[] table = Array.Empty<MIB_IFROW>();
        }

        [DllImport(Lib)]
        public static extern uint CreateIpForwardEntry(ref MIB_IPFORWARDROW pRoute);

        [DllImport(Lib)]
        public static extern uint DeleteIpForwardEntry(ref MIB_IPFORWARDROW pRoute);

        [DllImport(Lib, CharSet = CharSet.Unicode)]
        public static extern uint GetAdapterIndex(string AdapterName, out uint IfIndex);

        [DllImport(Lib, EntryPoint = "GetIfTable")]
        private static extern uint GetIfTableNative(IntPtr pIfTable, ref uint pdwSize, [MarshalAs(UnmanagedType.Bool)] bool bOrder);

        /// <summary>Reads the whole interface table; a failure throws, as the package does.</summary>
        public static MIB_IFTABLE GetIfTable(bool bOrder = false) =>
            new MIB_IFTABLE { table = ReadTable<MIB_IFROW>(GetIfTableNative, bOrder) };

        private delegate uint TableReader(IntPtr table, ref uint size, bool order);

        /// <summary>
        /// Asks for the size, reads the table into a buffer of that size and copies out its rows
        /// (a row count, then the rows); a failure throws, as the package does.
        /// </summary>
        private static TRow[] ReadTable<TRow>(TableReader read, bool order)
        {
            uint size = 0;
            var err = read(IntPtr.Zero, ref size, order);
            if (err != 0 && err != ERROR_INSUFFICIENT_BUFFER)
                throw new Win32Exception((int)err);
            var buffer = Marshal.AllocHGlobal((int)size);
            try
            {
                err = read(buffer, ref size, order);
                if (err != 0)
                    throw new Win32Exception((int)err);
                var count = Marshal.ReadInt32(buffer);
                var rowSize = Marshal.SizeOf<TRow>();
                var rows = new TRow[count];
                for (var i = 0; i < count; i++)
                    rows[i] = Marshal.PtrToStructure<TRow>(buffer + 4 + i * rowSize);
                return rows;
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }
    }
}
