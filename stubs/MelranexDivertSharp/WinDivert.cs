// Stand-in for the MelranexDivertSharp WinDivert wrapper: only the members LorbeRel.Nat calls.
// Receive, send, open, close and parameters go to the native WinDivert 2.x library; parsing a
// packet and computing its checksums are done here in managed code, as WinDivert's helpers do.
using System.Net;
using System.Runtime.InteropServices;

namespace MelranexDivertSharp.MelranexDivert
{
    public enum WinDivertLayer
    {
        Network = 0,
        Forward = 1,
    }

    public enum WinDivertParam
    {
        QueueLength = 0,
        QueueTime = 1,
        QueueSize = 2,
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct DataNetwork
    {
        public uint IfIdx;
        public uint SubIfIdx;
    }

    /// <summary>WINDIVERT_ADDRESS (80 bytes): timestamp, flag bits, then the layer data.</summary>
    [StructLayout(LayoutKind.Explicit, Size = 80)]
    public struct WinDivertAddress
    {
        [FieldOffset(0)] public long Timestamp;
        [FieldOffset(8)] private uint _bits;
        [FieldOffset(16)] public DataNetwork Network;

        public bool Outbound { get => GetBit(17); set => SetBit(17, value); }
        public bool Impostor { get => GetBit(19); set => SetBit(19, value); }

        private bool GetBit(int bit) => (_bits & (1u << bit)) != 0;
        private void SetBit(int bit, bool value) => _bits = value ? _bits | (1u << bit) : _bits & ~(1u << bit);
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct IPv4Header
    {
        public byte VersionAndLength;
        public byte TOS;
        private ushort _length;
        public ushort Id;
        public ushort FragOff0;
        public byte TTL;
        public byte Protocol;
        public ushort Checksum;
        private uint _srcAddr;
        private uint _dstAddr;

        public int HeaderLength => (VersionAndLength & 0x0F) * 4;
        public ushort Length => (ushort)IPAddress.NetworkToHostOrder((short)_length);
        public IPAddress SrcAddr { get => new IPAddress(_srcAddr); set => _srcAddr = (uint)value.Address; }
        public IPAddress DstAddr { get => new IPAddress(_dstAddr); set => _dstAddr = (uint)value.Address; }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TcpHeader
    {
        private ushort _srcPort;
        private ushort _dstPort;
        public uint SeqNum;
        public uint AckNum;
        public ushort Flags;
        public ushort Window;
        public ushort Checksum;
        public ushort UrgPtr;

        /// <summary>Ports read and write in host byte order.</summary>
        public ushort SrcPort { get => Swap(_srcPort); set => _srcPort = Swap(value); }
        public ushort DstPort { get => Swap(_dstPort); set => _dstPort = Swap(value); }

        internal static ushort Swap(ushort value) => (ushort)IPAddress.NetworkToHostOrder((short)value);
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct UdpHeader
    {
        private ushort _srcPort;
        private ushort _dstPort;
        public ushort Length;
        public ushort Checksum;

        public ushort SrcPort { get => TcpHeader.Swap(_srcPort); set => _srcPort = TcpHeader.Swap(value); }
        public ushort DstPort { get => TcpHeader.Swap(_dstPort); set => _dstPort = TcpHeader.Swap(value); }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct IcmpV4Header
    {
        public byte Type;
        public byte Code;
        public ushort Checksum;
        public uint Body;
    }

    /// <summary>Pointers into the buffer a packet was parsed from; null where a header is absent.</summary>
    public unsafe class WinDivertParseResult
    {
        public IPv4Header* IPv4Header;
        public IcmpV4Header* IcmpV4Header;
        public TcpHeader* TcpHeader;
        public UdpHeader* UdpHeader;
    }

    /// <summary>A packet buffer in native memory, so header pointers into it stay valid.</summary>
    public sealed unsafe class WinDivertBuffer : IDisposable
    {
        public const int DefaultSize = 0xFFFF;

        public WinDivertBuffer() : this(DefaultSize) { }

        public WinDivertBuffer(byte[] packet) : this(Math.Max(packet.Length, 1))
        {
            packet.CopyTo(new Span<byte>(BufferPointer, Length));
        }

        private WinDivertBuffer(int size)
        {
            Length = size;
            BufferPointer = (byte*)NativeMemory.AllocZeroed((nuint)size);
        }

        public byte* BufferPointer { get; private set; }

        public int Length { get; }

        public void Dispose()
        {
            if (BufferPointer != null)
            {
                NativeMemory.Free(BufferPointer);
                BufferPointer = null;
            }
        }
    }

    public static unsafe class WinDivert
    {
        private const string Dll = "WinDivert.dll";

        [DllImport(Dll, EntryPoint = "WinDivertOpen", SetLastError = true, CharSet = CharSet.Ansi)]
        public static extern IntPtr WinDivertOpen(string filter, WinDivertLayer layer, short priority, ulong flags);

        [DllImport(Dll, EntryPoint = "WinDivertClose", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool WinDivertClose(IntPtr handle);

        [DllImport(Dll, EntryPoint = "WinDivertSetParam", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool WinDivertSetParam(IntPtr handle, WinDivertParam param, ulong value);

        [DllImport(Dll, EntryPoint = "WinDivertRecv", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool WinDivertRecvNative(IntPtr handle, byte* packet, uint packetLen, out uint recvLen, out WinDivertAddress address);

        [DllImport(Dll, EntryPoint = "WinDivertSend", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool WinDivertSendNative(IntPtr handle, byte* packet, uint packetLen, out uint sendLen, ref WinDivertAddress address);

        public static bool WinDivertRecv(IntPtr handle, WinDivertBuffer packet, out WinDivertAddress address, out uint readLen) =>
            WinDivertRecvNative(handle, packet.BufferPointer, (uint)packet.Length, out readLen, out address);

        public static bool WinDivertSend(IntPtr handle, WinDivertBuffer packet, uint packetLen, ref WinDivertAddress address, ref uint writeLen) =>
            WinDivertSendNative(handle, packet.BufferPointer, packetLen, out writeLen, ref address);

        /// <summary>
        /// Finds the IPv4 header and the ICMP, TCP or UDP header after it; anything that does not
        /// fit in packetLength is left null.
        /// </summary>
        public static WinDivertParseResult WinDivertHelperParsePacket(WinDivertBuffer packet, uint packetLength)
        {
            // Only IPv4 is parsed here, so an IPv6 packet comes back with every pointer null;
            // WinDivert's own WinDivertHelperParsePacket also finds IPv6 and ICMPv6 headers and
            // returns the payload's pointer and length.
            var result = new WinDivertParseResult();
            var length = Math.Min((int)packetLength, packet.Length);
            var data = packet.BufferPointer;
            if (length < sizeof(IPv4Header) || (data[0] >> 4) != 4)
            {
                return result;
            }

            var ip = (IPv4Header*)data;
            var headerLength = ip->HeaderLength;
            if (headerLength < sizeof(IPv4Header) || headerLength > length)
            {
                return result;
            }

            result.IPv4Header = ip;
            var transport = data + headerLength;
            var remaining = length - headerLength;
            switch (ip->Protocol)
            {
                case 1 when remaining >= sizeof(IcmpV4Header):
                    result.IcmpV4Header = (IcmpV4Header*)transport;
                    break;
                case 6 when remaining >= sizeof(TcpHeader):
                    result.TcpHeader = (TcpHeader*)transport;
                    break;
                case 17 when remaining >= sizeof(UdpHeader):
                    result.UdpHeader = (UdpHeader*)transport;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Recomputes the IPv4 header checksum and the ICMP, TCP or UDP checksum of the packet.
        /// </summary>
        public static bool WinDivertHelperCalcChecksums(WinDivertBuffer packet, uint packetLength, ref WinDivertAddress address, ulong flags)
        {
            // The flags and address arguments are ignored here, so every checksum the parse finds
            // is always recomputed. In WinDivert, flags such as WINDIVERT_HELPER_NO_TCP_CHECKSUM
            // leave the named checksum untouched, and an IPv6 packet also gets its transport
            // checksum. Here an IPv6 packet returns false and is left unchanged.
            var parsed = WinDivertHelperParsePacket(packet, packetLength);
            var ip = parsed.IPv4Header;
            if (ip == null)
            {
                return false;
            }

            var headerLength = ip->HeaderLength;
            ip->Checksum = 0;
            ip->Checksum = Fold(Sum((byte*)ip, headerLength, 0));

            var transport = (byte*)ip + headerLength;
            var transportLength = Math.Min((int)packetLength, packet.Length) - headerLength;
            if (parsed.IcmpV4Header != null)
            {
                parsed.IcmpV4Header->Checksum = 0;
                parsed.IcmpV4Header->Checksum = Fold(Sum(transport, transportLength, 0));
                return true;
            }

            // Pseudo header: source, destination, protocol and transport length.
            ulong pseudo = Sum((byte*)ip + 12, 8, 0) + ip->Protocol + (ulong)transportLength;
            if (parsed.TcpHeader != null)
            {
                parsed.TcpHeader->Checksum = 0;
                parsed.TcpHeader->Checksum = Fold(Sum(transport, transportLength, pseudo));
            }
            else if (parsed.UdpHeader != null)
            {
                parsed.UdpHeader->Checksum = 0;
                var checksum = Fold(Sum(transport, transportLength, pseudo));
                parsed.UdpHeader->Checksum = checksum == 0 ? (ushort)0xFFFF : checksum;
            }

            return true;
        }

        /// <summary>Adds the data as big-endian 16-bit words.</summary>
        private static ulong Sum(byte* data, int length, ulong sum)
        {
            for (var i = 0; i + 1 < length; i += 2)
            {
                sum += (ulong)((data[i] << 8) | data[i + 1]);
            }

            if ((length & 1) == 1)
            {
                sum += (ulong)(data[length - 1] << 8);
            }

            return sum;
        }

        /// <summary>Folds the sum to 16 bits, complements it and returns it in network byte order.</summary>
        private static ushort Fold(ulong sum)
        {
            while ((sum >> 16) != 0)
            {
                sum = (sum & 0xFFFF) + (sum >> 16);
            }

            return TcpHeader.Swap((ushort)~sum);
        }
    }
}
