/*
 * Declares cdecl P/Invoke entry points into NDivertControl.dll, plus the struct layouts that cross
 * that boundary. A caller first gets a handle from NDivertAcquireDriver and then passes it to
 * every other import. Each import returns an int status, and NDivertAcquireError turns a status
 * into a native pointer. Version info, error text and the group list each come from an Acquire
 * call and go back through the matching Release call. Strings and arrays are handed over as raw
 * pointers or with explicit counts, so the native side sees only the memory the caller marshals
 * for it.
 */
using Liberation.PacketDivert.Models;
using System;
using System.Runtime.InteropServices;

namespace Liberation.PacketDivert.Wrapper
{
    /// <summary>
    /// Explicit offsets with a fixed Size of 40 pin this struct to the native layout. Offsets 12 to
    /// 15 are unused. Each of the three pointers gets an 8-byte slot at 16, 24 and 32, which ends
    /// exactly at 40.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 40)]
    public struct NDivertVersionInfoStruct
    {
        [FieldOffset(0)]
        public ushort AbiMajor;

        [FieldOffset(2)]
        public ushort AbiMinor;

        [FieldOffset(4)]
        public ushort SysMajor;

        [FieldOffset(6)]
        public ushort SysMinor;

        [FieldOffset(8)]
        public uint SysBuild;

        /// <summary>
        /// The native side fills these pointers when the struct is passed by ref to
        /// NDivertAcquireVersionInfo. The getters below are the way to read them.
        /// </summary>
        [FieldOffset(16)]
        public IntPtr BuildTime;

        [FieldOffset(24)]
        public IntPtr GitCommit;

        [FieldOffset(32)]
        public IntPtr GitBranch;

        /// <summary>
        /// Marshal.PtrToStringAnsi copies the ANSI text into a new managed string, so the result
        /// stays usable after the native buffer goes away. It returns null when the pointer is
        /// IntPtr.Zero.
        /// </summary>
        public string GetBuildTime()
        {
            return Marshal.PtrToStringAnsi(BuildTime);
        }

        public string GetGitCommit()
        {
            return Marshal.PtrToStringAnsi(GitCommit);
        }

        public string GetGitBranch()
        {
            return Marshal.PtrToStringAnsi(GitBranch);
        }
    }

    /// <summary>
    /// With LPStr, each string is marshaled as a pointer to a null-terminated ANSI copy made for
    /// the duration of the call. A null string becomes a null pointer.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct NDivertPathArgs
    {
        [MarshalAs(UnmanagedType.LPStr)]
        public string Path;

        [MarshalAs(UnmanagedType.LPStr)]
        public string Cmd;

        public NDivertPathArgs(string path, string cmd)
        {
            Path = path;
            Cmd = cmd;
        }
    }

    /// <summary>
    /// The sequential layout is a 4-byte rule id followed by 4 and then 16 inline bytes. Because
    /// the byte arrays need no alignment, there is no padding between them.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct NDivertGroupRule
    {
        /// <summary>
        /// U4 forces the enum to cross as exactly 4 bytes, whatever its declared underlying type.
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public NDivertGroupRuleId RuleId;

        /// <summary>
        /// ByValArray copies the bytes inline into the struct rather than passing a pointer. The
        /// managed array is expected to hold SizeConst bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4, ArraySubType = UnmanagedType.U1)]
        public byte[] Ipv4;

        [MarshalAsAttribute(UnmanagedType.ByValArray, SizeConst = 16, ArraySubType = UnmanagedType.U1)]
        public byte[] Ipv6;

        /// <summary>
        /// Ipv4 is dereferenced without a null check, so a configuration that lacks it throws here.
        /// A null Ipv6 is tolerated by the null-conditional and leaves the Ipv6 array null.
        /// </summary>
        public static NDivertGroupRule CreateModifyBindAddressRule(IpAddressConfiguration ipAddressConfiguration)
        {
            return new NDivertGroupRule()
            {
                RuleId = NDivertGroupRuleId.ModifyBindAddress,
                Ipv4 = ipAddressConfiguration.Ipv4.GetAddressBytes(),
                Ipv6 = ipAddressConfiguration.Ipv6?.GetAddressBytes()
            };
        }
    }

    internal class NDivertControlWrapper
    {
        /// <summary>
        /// The runtime loads the DLL on the first call to any import below. If the DLL cannot be
        /// found, that call throws DllNotFoundException rather than failing earlier.
        /// </summary>
        private const string DLLNAME = "NDivertControl.dll";

        #region DLL imports

        /// <summary>
        /// The handle is passed by ref so the native side can write the new handle into the
        /// caller's variable. Release takes it by ref as well, so the native side can also change
        /// it.
        /// </summary>
        [DllImport(DLLNAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_AcquireDriver")]
        internal static extern int NDivertAcquireDriver(ref IntPtr handle);

        [DllImport(DLLNAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_ReleaseDriver")]
        internal static extern int NDivertReleaseDriver(ref IntPtr handle);

        /// <summary>
        /// Start and Stop receive the handle by value, so they cannot change the caller's copy.
        /// </summary>
        [DllImport(DLLNAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_DriverStart")]
        internal static extern int NDivertDriverStart(IntPtr handle);

        [DllImport(DLLNAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_DriverStop")]
        internal static extern int NDivertDriverStop(IntPtr handle);

        /// <summary>
        /// The struct is passed by ref in both directions. Acquire fills its fields and pointers,
        /// and the same filled struct is later handed back to Release.
        /// </summary>
        [DllImport(DLLNAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_AcquireVersionInfo")]
        internal static extern int NDivertAcquireVersionInfo(IntPtr handle, ref NDivertVersionInfoStruct vinfo);

        [DllImport(DLLNAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_ReleaseVersionInfo")]
        internal static extern int NDivertReleaseVersionInfo(IntPtr handle, ref NDivertVersionInfoStruct vinfo);

        /// <summary>
        /// The return type is IntPtr rather than string because a string return would make the
        /// marshaler free the buffer with CoTaskMemFree. With IntPtr, the caller copies the text
        /// and passes the pointer to NDivertReleaseError.
        /// </summary>
        [DllImport(DLLNAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_AcquireError")]
        internal static extern IntPtr NDivertAcquireError(int code);

        [DllImport(DLLNAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_ReleaseError")]
        internal static extern void NDivertReleaseError(IntPtr error);

        /// <summary>
        /// A Guid passed by value crosses as a 16-byte struct. NDivertGroupGetDefaultHandle takes
        /// it by ref so the native side can write the default group into it.
        /// </summary>
        [DllImport(DLLNAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_GroupCreate")]
        internal static extern int NDivertGroupCreate(IntPtr handle, Guid group);

        [DllImport(DLLNAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_GroupDestroy")]
        internal static extern int NDivertGroupDestroy(IntPtr handle, Guid group);


        [DllImport(DLLNAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_GroupGetDefaultHandle")]
        internal static extern int NDivertGroupGetDefaultHandle(IntPtr handle, ref Guid group);

        /// <summary>
        /// Paths and command lines are raw pointers, so the caller picks the string encoding and
        /// must allocate the native string and free it after the call.
        /// </summary>
        [DllImport(DLLNAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_GroupAddExecutable")]
        internal static extern int NDivertGroupAddExecutable(IntPtr handle, Guid group, IntPtr path);

        [DllImport(DLLNAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_GroupAddExecutableCommandLine")]
        internal static extern int NDivertGroupAddExecutableCommandLine(IntPtr handle, Guid group, IntPtr path, IntPtr cmdline);

        [DllImport(DLLNAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_GroupDelExecutable")]
        internal static extern int NDivertGroupDelExecutable(IntPtr handle, Guid group, IntPtr path);

        [DllImport(DLLNAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_SaveConfiguration")]
        internal static extern int NDivertSaveConfiguration(IntPtr handle);

        [DllImport(DLLNAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_LoadConfiguration")]
        internal static extern int NDivertLoadConfiguration(IntPtr handle);

        [DllImport(DLLNAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_GroupReset")]
        internal static extern int NDivertGroupReset(IntPtr handle);

        /// <summary>
        /// Acquire receives the list by ref so native code can fill it. Release takes it by value,
        /// so nothing it writes reaches the caller.
        /// </summary>
        [DllImport(DLLNAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_GroupAcquireGroupList")]
        internal static extern int NDivertGroupAcquireGroupList(IntPtr handle, ref NDivertGroupHandleList list);

        [DllImport(DLLNAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_GroupReleaseGroupList")]
        internal static extern int NDivertGroupReleaseGroupList(IntPtr handle, NDivertGroupHandleList list);

        /// <summary>
        /// SetRule sends a marshaled copy of the rule, including both inline address arrays.
        /// GetRule copies the native result back into the caller's struct.
        /// </summary>
        [DllImport(DLLNAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_GroupSetRule")]
        internal static extern int NDivertGroupSetRule(IntPtr handle, Guid group, ref NDivertGroupRule rule);

        [DllImport(DLLNAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_GroupGetRule")]
        internal static extern int NDivertGroupGetRule(IntPtr handle, Guid group, ref NDivertGroupRule rule);

        /// <summary>
        /// A group weight is a byte, limited to 0 through 255. The sublayer weight below is a
        /// signed short.
        /// </summary>
        [DllImport(DLLNAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_GroupSetWeight")]
        internal static extern int NDivertGroupSetWeight(IntPtr handle, Guid group, byte weight);

        [DllImport(DLLNAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_GroupGetWeight")]
        internal static extern int NDivertGroupGetWeight(IntPtr handle, Guid group, ref byte weight);

        [DllImport(DLLNAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_SublayerSetWeight")]
        internal static extern int NDivertSetSublayerWeight(IntPtr handle, short weight);

        [DllImport(DLLNAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_LocalNetworkBlockEnable")]
        internal static extern int NDivertLocalNetworkBlockEnable(IntPtr handle);

        [DllImport(DLLNAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_LocalNetworkBlockDisable")]
        internal static extern int NDivertLocalNetworkBlockDisable(IntPtr handle);

        /// <summary>
        /// A bool passed by ref with no MarshalAs crosses as a 4-byte Win32 BOOL. That is the
        /// runtime default, and all the Is…Enabled queries rely on it.
        /// </summary>
        [DllImport(DLLNAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_IsLocalNetworkBlockEnabled")]
        internal static extern int NDivertIsLocalNetworkBlockEnabled(IntPtr handle, ref bool enabled);

        /// <summary>
        /// Each array travels as a bare pointer with a separate nuint count sized like size_t, so
        /// every count must equal its array's length. For example, two LUIDs need interfaceCount 2.
        /// The app list holds pointers that the caller allocates. allowIncomingConnections is
        /// marshaled explicitly as a 4-byte BOOL.
        /// </summary>
        [DllImport(DLLNAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_KillswitchEnable")]
        internal static extern int NDivertKillswitchEnable(IntPtr handle, long[] permittedInterface, nuint interfaceCount,
                                                           IntPtr[] whitelistedApps, nuint appCount, uint[] whitelistedIps, nuint whitelistedIpCount,
                                                           [MarshalAs(UnmanagedType.Bool)] bool allowIncomingConnections);

        [DllImport(DLLNAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_KillswitchDisable")]
        internal static extern int NDivertKillswitchDisable(IntPtr handle);

        [DllImport(DLLNAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_IsKillswitchEnabled")]
        internal static extern int NDivertIsKillswitchEnabled(IntPtr handle, ref bool enabled);

        /// <summary>
        /// splitForApps has no MarshalAs, so it too crosses as a 4-byte BOOL. Both bind addresses
        /// go by ref, so native code receives pointers to them.
        /// </summary>
        [DllImport(DLLNAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_SplitEnable")]
        internal static extern int NDivertSplitEnable(IntPtr handle, ref NDivertBindAddress splitAddress, ref NDivertBindAddress defaultAddress, bool splitForApps,
            IntPtr[] splitAppList, nuint splitAppCount, IntPtr[] whitelistedApps, nuint whitelistedAppCount);

        [DllImport(DLLNAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_IsSplitEnabled")]
        internal static extern int NDivertIsSplitEnabled(IntPtr handle, ref bool enabled);

        [DllImport(DLLNAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_SplitDisable")]
        internal static extern int NDivertSplitDisable(IntPtr handle);

        /// <summary>
        /// Begin, Abort and Commit take only the driver handle, so any transaction state lives
        /// behind that handle.
        /// </summary>
        [DllImport(DLLNAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_GroupBeginTransaction")]
        internal static extern int NDivertGroupBeginTransaction(IntPtr handle);

        [DllImport(DLLNAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_GroupAbortTransaction")]
        internal static extern int NDivertGroupAbortTransaction(IntPtr handle);

        [DllImport(DLLNAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_GroupCommitTransaction")]
        internal static extern int NDivertGroupCommitTransaction(IntPtr handle);

        // Leaks block
        [DllImport(DLLNAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_LeakBlockEnable")]
        internal static extern int NDivertLeakBlockEnable(IntPtr handle, long[] permittedInterface, nuint interfaceCount,
                                                          IntPtr[] whitelistedApps, nuint appCount, uint[] whitelistedIps, nuint whitelistedIpCount,
                                                          [MarshalAs(UnmanagedType.Bool)] bool allowIncomingConnections);

        /// <summary>
        /// Each EntryPoint string must match an export name exactly. The managed method name plays
        /// no part in binding.
        /// </summary>
        [DllImport(DLLNAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_LeaksBlockDisable")]
        internal static extern int NDivertLeaksBlockDisable(IntPtr handle);

        [DllImport(DLLNAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_IsLeaksBlockEnabled")]
        internal static extern int NDivertIsLeaksBlockEnabled(IntPtr handle, ref bool enabled);

        // Meshnet layers
        [DllImport(DLLNAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_EnableMeshnetLayers")]
        internal static extern int NDivertMeshnetLayersEnable(IntPtr handle, long[] permittedInterface, nuint interfaceCount, uint[] permittedIps, nuint ipCount);

        /// <summary>
        /// The meshnet enable import uses parallel arrays with counts, on the same
        /// pointer-plus-count rule as the killswitch.
        /// </summary>
        [DllImport(DLLNAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_DisableMeshnetLayers")]
        internal static extern int NDivertMeshnetLayersDisable(IntPtr handle);

        [DllImport(DLLNAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_IsMeshnetLayersEnabled")]
        internal static extern int NDivertIsMeshnetLayersEnabled(IntPtr handle, ref bool enabled);

        // Tp Layers
        [DllImport(DLLNAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_EnableThreatProtectionLayers")]
        internal static extern int NDivertThreatProtectionLayersEnable(IntPtr handle, [MarshalAs(UnmanagedType.LPWStr)] string pathToExecutable);

        /// <summary>
        /// The threat-protection enable import above marshals its executable path as a UTF-16
        /// LPWStr, unlike the pointer-based paths used by the group calls.
        /// </summary>
        [DllImport(DLLNAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_DisableThreatProtectionLayers")]
        internal static extern int NDivertThreatProtectionLayersDisable(IntPtr handle);

        [DllImport(DLLNAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_IsThreatProtectionLayersEnabled")]
        internal static extern int NDivertIsThreatProtectionLayersEnabled(IntPtr handle, ref bool enabled);

        // Interface Luid (DNS)
        [DllImport(DLLNAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_GetInterfaceLuidFromName")]
        internal static extern int NDivertGetInterfaceLuidFromName([MarshalAs(UnmanagedType.BStr)] string adapterName, ref IntPtr pointerToLuidArray, ref int numberOfLuids);

        // Temporary Leaks Block
        [DllImport(DLLNAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_TemporaryLeakBlockEnable")]
        internal static extern int TemporaryLeakBlockEnable(IntPtr handle, long[] permittedInterface, nuint interfaceCount,
                                                            IntPtr[] whitelistedApps, nuint appCount, uint[] whitelistedIps, nuint whitelistedIpCount,
                                                            [MarshalAs(UnmanagedType.Bool)] bool allowIncomingConnections);

        /// <summary>
        /// The temporary leak-block enable import shares the killswitch's parameter shape, so the
        /// same rule applies: each array pairs with a count equal to its length.
        /// </summary>
        [DllImport(DLLNAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_TemporaryLeakBlockDisable")]
        internal static extern int TemporaryLeakBlockDisable(IntPtr handle);

        /// <summary>
        /// This query follows the same by-ref 4-byte BOOL pattern as the other Is…Enabled imports.
        /// </summary>
        [DllImport(DLLNAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_IsTemporaryLeakBlockEnabled")]
        internal static extern int IsTemporaryLeakBlockEnabled(IntPtr handle, ref bool enabled);

        #endregion
    }
}
