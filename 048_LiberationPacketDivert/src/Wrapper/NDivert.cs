using System;
using System.Runtime.InteropServices;
using Liberation.PacketDivert.Models;

namespace Liberation.PacketDivert.Wrapper
{
    public enum NDivertExceptionTypes
    {
        /// <summary>
        /// GeneralMessage is 0, the default type when no service state applies.
        /// </summary>
        GeneralMessage = 0,
        NDivertServiceNotRunning,
        NDivertServiceNotInstalled,
        NDivertServiceLocked,
        NDivertServiceNotUninstalled
    }

    /// <summary>
    /// A pointer at offset 0 and a 64-bit length at offset 8 fill 16 bytes only with 8-byte
    /// pointers.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 16)]
    public struct NDivertGroupHandleList
    {
        [FieldOffset(0)]
        public IntPtr HandleList;

        [FieldOffset(8)]
        public ulong Length;
    }

    public enum NDivertGroupRuleId
    {
        PassPackets = 0,
        DropPackets,
        ModifyBindAddress,
        ModifyBindAddressIpv4Only,
        ModifyBindAddressIpv6Only
    }

    /// <summary>
    /// The address the driver binds diverted sockets to; a missing configuration or IPv6 address
    /// stays all zeros.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct NDivertBindAddress
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4, ArraySubType = UnmanagedType.U1)]
        public byte[] Ipv4;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16, ArraySubType = UnmanagedType.U1)]
        public byte[] Ipv6;

        public static NDivertBindAddress Create(IpAddressConfiguration ipAddressConfiguration)
        {
            return new NDivertBindAddress
            {
                Ipv4 = ipAddressConfiguration?.Ipv4?.GetAddressBytes() ?? new byte[4],
                Ipv6 = ipAddressConfiguration?.Ipv6?.GetAddressBytes() ?? new byte[16]
            };
        }
    }

    internal static class Consts
    {
        public static readonly TimeSpan ServiceStateTransitionTimeout = TimeSpan.FromSeconds(30);

        /// <summary>
        /// The driver service is created with no service dependencies.
        /// </summary>
        public static readonly string[] DriverDependencies = Array.Empty<string>();
    }

    internal static class Win32ExceptionParser
    {
        /// <summary>
        /// The system text for the code, followed by the code itself in hex.
        /// </summary>
        public static string GetErrorName(int errorCode) =>
            $"{new System.ComponentModel.Win32Exception(errorCode).Message} (0x{errorCode:X8})";
    }
}
