/*
 * Holds the P/Invoke entry points of the native tunnel library and copies managed strings into
 * unmanaged ANSI buffers for them. MeshnetEnable creates the shared handle through ValsaLiaBase
 * and records the running flag there. Disable, setup, peer removal and peer filtering then pass
 * that same handle. Buffers a method allocates itself are freed after its native call returns. Key
 * and host-info pointers are handed back raw, and MeshnetConnector reads and frees them. Native
 * codes are returned unchanged, so callers decide what counts as failure.
 */
using System;
using System.Runtime.InteropServices;
using Liberation.Vpn.ValsaLia.Logging;
using Liberation.Vpn.ValsaLia.Management;

namespace Liberation.Vpn.ValsaLia.Meshnet;

/// <summary>
/// Wraps the native tunnel library's mesh calls for one adapter. Every call after enable uses the
/// handle held by the shared ValsaLiaBase, so enable must run first.
/// </summary>
internal class Meshnet
{
    private readonly ILog _log = LogProvider.GetCurrentClassLogger();
    private readonly string _adapterName;
    private readonly ValsaLiaBase _valsaLiaBase;

    /// <summary>
    /// Every entry point uses the C calling convention, and each int result is a status code that
    /// callers compare against zero.
    /// </summary>
    [DllImport("valsalia.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "MeshnetEnable")]
    private static extern int MeshnetEnable(int valsaLiaHandle);

    [DllImport("valsalia.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "MeshnetDisable")]
    private static extern int MeshnetDisable(int valsaLiaHandle);

    [DllImport("valsalia.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "MeshnetSetup")]
    private static extern int MeshnetSetup(int valsaLiaHandle, IntPtr privateKey, IntPtr settings, IntPtr[] upstreams, int upstreamsLen);

    [DllImport("valsalia.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "MeshnetRemovePeer")]
    private static extern int MeshnetRemovePeer(int handle, IntPtr publickKey);

    [DllImport("valsalia.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "MeshnetPeerFilter")]
    private static extern int MeshnetPeerFilter(int handle, IntPtr publickKey, bool blockPeer);

    [DllImport("valsalia.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GeneratePrivateKey")]
    private static extern int GeneratePrivateKey(IntPtr pointer);

    [DllImport("valsalia.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GeneratePublicKey")]
    private static extern IntPtr GeneratePublicKey(IntPtr privateKey);

    [DllImport("valsalia.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetHostInfo")]
    private static extern IntPtr GetHostInfo();

    public Meshnet(string adapterName, ValsaLiaBase valsaLiaBase)
    {
        _adapterName = adapterName;
        _valsaLiaBase = valsaLiaBase;
    }

    /// <summary>
    /// Creates a new handle from the adapter name and the three callback pointers, then enables the
    /// mesh on it. Any code of 0 or more counts as success: 0 gives true and -1 gives false, and
    /// the same value is stored as MeshnetRunning.
    /// </summary>
    public bool MeshnetEnable(IntPtr statusCallback, IntPtr loggerCallback, IntPtr endpointCallback)
    {
        _valsaLiaBase.CheckIfValsaLiaDllsExist();
        var meshnetEnableCode = MeshnetEnable(_valsaLiaBase.CreateHandle(_adapterName, statusCallback, loggerCallback, endpointCallback));
        _log.Info($"Meshnet enable response code: {meshnetEnableCode}");
        // The shared base records the running flag so other users of ValsaLiaBase see the same
        // result as the caller.
        _valsaLiaBase.MeshnetRunning = meshnetEnableCode >= 0;
        return meshnetEnableCode >= 0;
    }

    public int MeshnetDisable()
    {
        // A handle of zero or below means none exists. That case throws
        // MeshnetAlreadyDisabledException, which the connector and the manager report as Ok rather
        // than as a failure.
        if (_valsaLiaBase.ValsaLiaHandle > 0)
        {
            var meshnetDisableCode = MeshnetDisable(_valsaLiaBase.ValsaLiaHandle);
            _log.Info($"Meshnet disable response: {meshnetDisableCode}");
            // The shared base receives the raw code so it can update its own state. The code is
            // also returned, though the connector does not inspect it.
            _valsaLiaBase.TurnOffMeshnet(meshnetDisableCode);
            return meshnetDisableCode;
        }
        
        _log.Info($"Meshnet already disabled. Handle not found");
        throw new Exceptions.MeshnetAlreadyDisabledException("Meshnet failed to disable. Not found handle", null);
    }

    public int MeshnetSetup(string privateKey, string settings)
    {
        // StringToHGlobalAnsi copies each string into NUL-terminated unmanaged memory, which must
        // be released with FreeHGlobal.
        var privateKeyPointer = Marshal.StringToHGlobalAnsi(settings);
        var settingsPointer = Marshal.StringToHGlobalAnsi(privateKey);

        const string ip = "8.8.8.8";
        // A single upstream string is sent, and its count goes in a separate argument because the
        // native side receives only a pointer to the array.
        var upstream = new IntPtr[1] { Marshal.StringToHGlobalAnsi(ip) };
        const int upstreamLength = 1;
        
        // The native call receives the private key text as its second argument and the settings
        // text as its third. All three buffers are freed as soon as it returns.
        var result = MeshnetSetup(_valsaLiaBase.ValsaLiaHandle, settingsPointer, privateKeyPointer, upstream, upstreamLength);
        Marshal.FreeHGlobal(privateKeyPointer);
        Marshal.FreeHGlobal(settingsPointer);
        Marshal.FreeHGlobal(upstream[0]);
        
        return result;
    }
    
    public int RemovePeer(string publicKey)
    {
        var publicKeyPointer = Marshal.StringToHGlobalAnsi(publicKey);
        var result = MeshnetRemovePeer(_valsaLiaBase.ValsaLiaHandle, publicKeyPointer);
        
        Marshal.FreeHGlobal(publicKeyPointer);
        return result;
    }

    public int PeerFilter(string publicKey, bool block)
    {
        var publicKeyPointer = Marshal.StringToHGlobalAnsi(publicKey);
        var result = MeshnetPeerFilter(_valsaLiaBase.ValsaLiaHandle, publicKeyPointer, block);
        
        Marshal.FreeHGlobal(publicKeyPointer);
        return result;
    }

    /// <summary>
    /// The pointer must address at least 32 writable bytes; MeshnetConnector allocates exactly that
    /// many and frees them.
    /// </summary>
    public int MeshnetGeneratePrivateKey(IntPtr pointer) => GeneratePrivateKey(pointer);
    
    /// <summary>
    /// The returned pointer is allocated on the native side; MeshnetConnector reads 32 bytes from
    /// it and then releases it with FreeHGlobal.
    /// </summary>
    public IntPtr MeshnetGeneratePublicKey(IntPtr pointer) => GeneratePublicKey(pointer);

    public IntPtr GetDeviceInfo() => GetHostInfo();
}
