/*
 * Managed mirror of the native service configuration record that AdvAPI32 returns for a service
 * query, filled from an unmanaged buffer with Marshal.PtrToStructure.
 */
using System;
using System.Runtime.InteropServices;

namespace LorbeRel.Service.SplitTunneling.AdvAPI32;

/// <summary>
/// Field order and marshaling must match the native layout; being a class lets PtrToStructure fill
/// an existing instance.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
class QueryServiceConfig
{
    [MarshalAs(UnmanagedType.U4)]
    public UInt32 dwServiceType;
    [MarshalAs(UnmanagedType.U4)]
    public UInt32 dwStartType;
    [MarshalAs(UnmanagedType.U4)]
    public UInt32 dwErrorControl;
    [MarshalAs(UnmanagedType.LPWStr)]
    public String lpBinaryPathName;
    [MarshalAs(UnmanagedType.LPWStr)]
    public String lpLoadOrderGroup;
    [MarshalAs(UnmanagedType.U4)]
    public UInt32 dwTagID;
    [MarshalAs(UnmanagedType.LPWStr)]
    public String lpDependencies;
    [MarshalAs(UnmanagedType.LPWStr)]
    public String lpServiceStartName;
    [MarshalAs(UnmanagedType.LPWStr)]
    public String lpDisplayName;

    public QueryServiceConfig()
    {
    }
}
