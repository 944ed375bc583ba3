// Stand-in for the WFP part of the Vanara.PInvoke.FirewallApi package: only the members the
// project uses, imported from fwpuclnt.dll.
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;
using Vanara.InteropServices;

namespace Vanara.PInvoke
{
    public static class FwpUClnt
    {
        private const string Lib = "fwpuclnt.dll";

        public static readonly Guid FWPM_CONDITION_IP_PROTOCOL = new Guid("3971ef2b-623e-4f9a-8cb1-6e79b806b9a7");
        public static readonly Guid FWPM_CONDITION_IP_LOCAL_ADDRESS = new Guid("d9ee00de-c1ef-4617-bfe3-ffd8f5a08957");
        public static readonly Guid FWPM_CONDITION_IP_REMOTE_ADDRESS = new Guid("b235ae9a-1d64-49b8-a44c-5ff3d9095045");
        public static readonly Guid FWPM_CONDITION_IP_LOCAL_PORT = new Guid("0c1ba1af-5765-453f-af22-a8f791ac775b");
        public static readonly Guid FWPM_CONDITION_IP_REMOTE_PORT = new Guid("c35a604d-d22b-4e1a-91b4-68f674ee674b");
        public static readonly Guid FWPM_CONDITION_ALE_APP_ID = new Guid("d78e1e87-8644-4ea5-9437-d809ecefc971");

        public static readonly Guid FWPM_LAYER_ALE_AUTH_CONNECT_V4 = new Guid("c38d57d1-05a7-4c33-904f-7fbceee60e82");
        public static readonly Guid FWPM_LAYER_ALE_AUTH_CONNECT_V6 = new Guid("4a72393b-319f-44bc-84c3-ba54dcb3b6b4");
        public static readonly Guid FWPM_LAYER_ALE_AUTH_RECV_ACCEPT_V4 = new Guid("e1cd9fe7-f4b5-4273-96c0-592e487b8650");
        public static readonly Guid FWPM_LAYER_ALE_AUTH_RECV_ACCEPT_V6 = new Guid("a3b42c97-9f04-4672-b87e-cee9c483257f");
        public static readonly Guid FWPM_LAYER_INBOUND_TRANSPORT_V4 = new Guid("5926dfc8-e3cf-4426-a283-dc393f5d0f9d");
        public static readonly Guid FWPM_LAYER_INBOUND_TRANSPORT_V4_DISCARD = new Guid("ac4a9833-f69d-4648-b261-6dc84835ef39");
        public static readonly Guid FWPM_LAYER_INBOUND_TRANSPORT_V6 = new Guid("634a869f-fc23-4b90-b0c1-bf620a36ae6f");
        public static readonly Guid FWPM_LAYER_INBOUND_TRANSPORT_V6_DISCARD = new Guid("2a6ff955-3b2b-49d2-9848-ad9d72dcaab7");
        public static readonly Guid FWPM_LAYER_OUTBOUND_TRANSPORT_V4 = new Guid("09e61aea-d214-46e2-9b21-b26b0b2f28c8");
        public static readonly Guid FWPM_LAYER_OUTBOUND_TRANSPORT_V4_DISCARD = new Guid("c5f10551-bdb0-43d7-a313-50e211f4d68a");
        public static readonly Guid FWPM_LAYER_OUTBOUND_TRANSPORT_V6 = new Guid("e1735bde-013f-4655-b351-a49e15762df0");
        public static readonly Guid FWPM_LAYER_OUTBOUND_TRANSPORT_V6_DISCARD = new Guid("f433df69-ccbd-482e-b9b2-57165658c3b3");

        public enum FWP_MATCH_TYPE
        {
            FWP_MATCH_EQUAL = 0,
        }

        public enum FWP_ACTION_TYPE : uint
        {
            FWP_ACTION_BLOCK = 0x1001,
            FWP_ACTION_PERMIT = 0x1002,
        }

        [Flags]
        public enum FWPM_FILTER_FLAG : uint
        {
            FWPM_FILTER_FLAG_NONE = 0,
            FWPM_FILTER_FLAG_PERSISTENT = 1,
        }

        [Flags]
        public enum FWPM_PROVIDER_FLAG : uint
        {
            FWPM_PROVIDER_FLAG_NONE = 0,
            FWPM_PROVIDER_FLAG_PERSISTENT = 1,
        }

        [Flags]
        public enum FWPM_SUBLAYER_FLAG : uint
        {
            FWPM_SUBLAYER_FLAG_NONE = 0,
            FWPM_SUBLAYER_FLAG_PERSISTENT = 1,
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct HFWPENG
        {
            private readonly IntPtr handle;

            public HFWPENG(IntPtr preexistingHandle) => handle = preexistingHandle;
        }

        /// <summary>An open filter engine session; released with FwpmEngineClose0.</summary>
        public sealed class SafeHFWPENG : SafeHandleZeroOrMinusOneIsInvalid
        {
            public SafeHFWPENG() : base(true) { }

            protected override bool ReleaseHandle() => FwpmEngineClose0(new HFWPENG(handle)).Succeeded;

            public static implicit operator HFWPENG(SafeHFWPENG h) => new HFWPENG(h.DangerousGetHandle());
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct FWPM_DISPLAY_DATA0
        {
            [MarshalAs(UnmanagedType.LPWStr)] public string name;
            [MarshalAs(UnmanagedType.LPWStr)] public string description;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct FWP_BYTE_BLOB
        {
            public uint size;
            public IntPtr data;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct FWPM_SESSION0
        {
            public Guid sessionKey;
            public FWPM_DISPLAY_DATA0 displayData;
            public uint flags;
            public uint txnWaitTimeoutInMSec;
            public uint processId;
            public IntPtr sid;
            [MarshalAs(UnmanagedType.LPWStr)] public string username;
            [MarshalAs(UnmanagedType.Bool)] public bool kernelMode;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct FWP_V4_ADDR_AND_MASK
        {
            public uint addr;
            public uint mask;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct FWP_V6_ADDR_AND_MASK
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)] public byte[] addr;
            public byte prefixLength;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct FWPM_PROVIDER0
        {
            public Guid providerKey;
            public FWPM_DISPLAY_DATA0 displayData;
            public FWPM_PROVIDER_FLAG flags;
            public FWP_BYTE_BLOB providerData;
            [MarshalAs(UnmanagedType.LPWStr)] public string serviceName;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct FWPM_SUBLAYER0
        {
            public Guid subLayerKey;
            public FWPM_DISPLAY_DATA0 displayData;
            public FWPM_SUBLAYER_FLAG flags;
            public GuidPtr providerKey;
            public FWP_BYTE_BLOB providerData;
            public ushort weight;
        }

        [DllImport(Lib)]
        public static extern HRESULT FwpmEngineClose0(HFWPENG engineHandle);

        [DllImport(Lib)]
        public static extern HRESULT FwpmFilterEnum0(HFWPENG engineHandle, HANDLE enumHandle, uint numEntriesRequested, out IntPtr entries, out uint numEntriesReturned);

        [DllImport(Lib)]
        public static extern HRESULT FwpmFilterDestroyEnumHandle0(HFWPENG engineHandle, HANDLE enumHandle);

        [DllImport(Lib)]
        public static extern HRESULT FwpmFilterDeleteByKey0(HFWPENG engineHandle, in Guid key);

        [DllImport(Lib)]
        public static extern HRESULT FwpmProviderAdd0(HFWPENG engineHandle, ref FWPM_PROVIDER0 provider, IntPtr sd);

        [DllImport(Lib)]
        public static extern HRESULT FwpmProviderDeleteByKey0(HFWPENG engineHandle, in Guid key);

        [DllImport(Lib)]
        public static extern HRESULT FwpmSubLayerEnum0(HFWPENG engineHandle, HANDLE enumHandle, uint numEntriesRequested, out IntPtr entries, out uint numEntriesReturned);

        [DllImport(Lib)]
        public static extern HRESULT FwpmSubLayerDestroyEnumHandle0(HFWPENG engineHandle, HANDLE enumHandle);

        [DllImport(Lib)]
        public static extern HRESULT FwpmSubLayerDeleteByKey0(HFWPENG engineHandle, in Guid key);

        [DllImport(Lib)]
        public static extern HRESULT FwpmSubLayerAdd0(HFWPENG engineHandle, ref FWPM_SUBLAYER0 subLayer, IntPtr sd);

        [DllImport(Lib)]
        public static extern HRESULT FwpmTransactionBegin0(HFWPENG engineHandle, uint flags);

        [DllImport(Lib)]
        public static extern HRESULT FwpmTransactionCommit0(HFWPENG engineHandle);

        [DllImport(Lib)]
        public static extern HRESULT FwpmTransactionAbort0(HFWPENG engineHandle);

        /// <summary>The app id blob WFP matches programs by, copied out and freed.</summary>
        public static HRESULT FwpmGetAppIdFromFileName0(string fileName, out byte[] appId)
        {
            appId = null;
            var hr = FwpmGetAppIdFromFileName0Native(fileName, out var blobPtr);
            if (!hr.Succeeded)
            {
                return hr;
            }

            var blob = Marshal.PtrToStructure<FWP_BYTE_BLOB>(blobPtr);
            appId = new byte[blob.size];
            Marshal.Copy(blob.data, appId, 0, appId.Length);
            FwpmFreeMemory0(ref blobPtr);
            return hr;
        }

        [DllImport(Lib, EntryPoint = "FwpmGetAppIdFromFileName0", CharSet = CharSet.Unicode)]
        private static extern HRESULT FwpmGetAppIdFromFileName0Native(string fileName, out IntPtr appId);

        [DllImport(Lib)]
        private static extern void FwpmFreeMemory0(ref IntPtr p);
    }
}
