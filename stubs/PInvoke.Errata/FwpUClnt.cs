// Stand-in for the PInvoke.Errata package (not served here): its corrected WFP filter structures
// and the calls that take them, only as far as the project uses them. Values a condition points
// to (address masks, byte blobs) are copied into native memory that lives as long as the process.
using System.Runtime.InteropServices;
using Vanara.InteropServices;
using Vanara.PInvoke;
using static Vanara.PInvoke.FwpUClnt;

namespace PInvoke.Errata.FwpUClnt
{
    public enum FWP_DATA_TYPE : uint
    {
        FWP_EMPTY = 0,
        FWP_UINT8 = 1,
        FWP_UINT16 = 2,
        FWP_BYTE_BLOB_TYPE = 12,
        FWP_V4_ADDR_MASK = 0x100,
        FWP_V6_ADDR_MASK = 0x101,
    }

    public class FWP_BYTE_BLOB
    {
        public SafeByteArray data { get; set; }
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct FWPM_DISPLAY_DATA0
    {
        [MarshalAs(UnmanagedType.LPWStr)] public string name;
        [MarshalAs(UnmanagedType.LPWStr)] public string description;
    }

    /// <summary>The type tag and the 8-byte union of FWP_CONDITION_VALUE0.</summary>
    [StructLayout(LayoutKind.Explicit, Size = 16)]
    public struct FWP_CONDITION_VALUE0
    {
        [FieldOffset(0)] public FWP_DATA_TYPE type;
        [FieldOffset(8)] public byte uint8;
        [FieldOffset(8)] public ushort uint16;
        [FieldOffset(8)] private IntPtr pointer;

        public FWP_V4_ADDR_AND_MASK v4AddrMask { set => pointer = Copy(value); }

        public FWP_V6_ADDR_AND_MASK v6AddrMask { set => pointer = Copy(value); }

        public FWP_BYTE_BLOB byteBlob
        {
            set
            {
                var bytes = value.data.ToArray();
                var data = Marshal.AllocCoTaskMem(Math.Max(bytes.Length, 1));
                Marshal.Copy(bytes, 0, data, bytes.Length);
                pointer = Copy(new Vanara.PInvoke.FwpUClnt.FWP_BYTE_BLOB { size = (uint)bytes.Length, data = data });
            }
        }

        private static IntPtr Copy<T>(T value) where T : struct
        {
            var memory = Marshal.AllocCoTaskMem(Marshal.SizeOf<T>());
            Marshal.StructureToPtr(value, memory, false);
            return memory;
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct FWPM_FILTER_CONDITION0
    {
        public Guid fieldKey;
        public FWP_MATCH_TYPE matchType;
        public FWP_CONDITION_VALUE0 conditionValue;
    }

    [StructLayout(LayoutKind.Explicit, Size = 16)]
    public struct FWP_VALUE0
    {
        [FieldOffset(0)] public FWP_DATA_TYPE type;
        [FieldOffset(8)] public byte uint8;
        [FieldOffset(8)] public ulong uint64;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct FWPM_ACTION0
    {
        public FWP_ACTION_TYPE type;
        public Guid calloutKey;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct FWPM_FILTER0
    {
        public Guid filterKey;
        public FWPM_DISPLAY_DATA0 displayData;
        public FWPM_FILTER_FLAG flags;
        public GuidPtr providerKey;
        public Vanara.PInvoke.FwpUClnt.FWP_BYTE_BLOB providerData;
        public Guid layerKey;
        public Guid subLayerKey;
        public FWP_VALUE0 weight;
        public uint numFilterConditions;
        public IntPtr filterCondition;
        public FWPM_ACTION0 action;
        /// <summary>The rawContext / providerContextKey union, 8-byte aligned.</summary>
        public ulong rawContext;
        private ulong providerContextKeyHigh;
        public IntPtr reserved;
        public ulong filterId;
        public FWP_VALUE0 effectiveWeight;
    }

    public static class Methods
    {
        private const string Lib = "fwpuclnt.dll";

        public static readonly HRESULT FWP_E_FILTER_NOT_FOUND = unchecked((int)0x80320003);
        public static readonly HRESULT FWP_E_PROVIDER_NOT_FOUND = unchecked((int)0x80320005);
        public static readonly HRESULT FWP_E_SUBLAYER_NOT_FOUND = unchecked((int)0x80320007);
        public static readonly HRESULT FWP_E_ALREADY_EXISTS = unchecked((int)0x80320009);

        [DllImport(Lib, CharSet = CharSet.Unicode)]
        public static extern HRESULT FwpmEngineOpen0(string serverName, Rpc.RPC_C_AUTHN authnService, IntPtr authIdentity, in FWPM_SESSION0 session, out SafeHFWPENG engineHandle);

        [DllImport(Lib)]
        public static extern HRESULT FwpmFilterCreateEnumHandle0(HFWPENG engineHandle, IntPtr enumTemplate, out HANDLE enumHandle);

        [DllImport(Lib)]
        public static extern HRESULT FwpmFilterAdd0(HFWPENG engineHandle, in FWPM_FILTER0 filter, IntPtr sd, out ulong id);

        [DllImport(Lib)]
        public static extern HRESULT FwpmSubLayerCreateEnumHandle0(HFWPENG engineHandle, IntPtr enumTemplate, out HANDLE enumHandle);
    }
}
