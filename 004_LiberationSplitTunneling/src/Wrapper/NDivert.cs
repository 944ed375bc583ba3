/*
 * Declares interop types: a fixed 16-byte handle list and numbered group rule identifiers starting
 * at PassPackets 0.
 */
using System;
using System.Runtime.InteropServices;

namespace Liberation.SplitTunneling.Wrapper
{
    [StructLayout(LayoutKind.Explicit, Size = 16)]
    public struct NDivertGroupHandleList
    {
        [FieldOffset(0)]
        public IntPtr HandleList;
        
        /// <summary>
        /// Length sits at offset 8 whatever the pointer size, matching an 8-byte pointer.
        /// </summary>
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
}
