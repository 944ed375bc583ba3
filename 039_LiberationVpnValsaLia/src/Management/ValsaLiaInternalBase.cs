/*
 * Wraps calls into valsalia.dll. The first handle request checks for wintun.dll in the entry
 * assembly directory and loads it, and only then asks the native side for a handle. That handle is
 * reused by later requests and by GetLUID until FreeValsaLiaHandle releases it. Callers must
 * therefore create a handle before reading the LUID, or they get 0.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Liberation.Configuration;
using Liberation.Vpn.ValsaLia.Logging;
using Liberation.Vpn.VPN;

namespace Liberation.Vpn.ValsaLia.Management {
  /// <summary>
  /// Loads the tunnel driver once and owns one native handle; ValsaLiaHandle is -1 whenever no
  /// handle is held.
  /// </summary>
  internal class ValsaLiaInternalBase {
    /// <summary>
    /// Guards the one-time load of wintun.dll across calls to CreateValsaLiaHandle.
    /// </summary>
    private bool _isLibLoaded;
    private readonly ILog _log = LogProvider.GetCurrentClassLogger();

    [DllImport( "kernel32.dll", SetLastError = true )]
    private static extern IntPtr LoadLibrary( string dllToLoad );

    [DllImport( "kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode )]
    private static extern int GetDllDirectory( int nBufferLength, StringBuilder lpPathName );

    [DllImport( "valsalia.dll", CallingConvention = CallingConvention.Cdecl )]
    private static extern int CreateHandle( IntPtr adapterName, IntPtr statusCallback, IntPtr loggerCallback, IntPtr endpointsCallback );

    [DllImport( "valsalia.dll", CallingConvention = CallingConvention.Cdecl )]
    private static extern int FreeHandle( int valsaLiaHandle );

    [DllImport( "valsalia.dll", CallingConvention = CallingConvention.Cdecl )]
    private static extern ulong GetAdapterLUID( int valsaLiaHandle );

    public int ValsaLiaHandle { get; set; }

    public ValsaLiaInternalBase() {
      ValsaLiaHandle = -1;
    }

    public int CreateValsaLiaHandle( string adapterName, IntPtr statusCallback, IntPtr loggerCallback, IntPtr endpointsCallback ) {
      // The flag is set before loading, so if the check throws, later calls skip loading and go
      // straight to CreateHandle.
      if ( !_isLibLoaded ) {
        _isLibLoaded = true;
        LoadLibrary();
      }

      // An existing handle is returned as it is, and the new adapter name and callbacks are
      // ignored. A negative result from CreateHandle leaves this check false, so the next call
      // tries again.
      if ( ValsaLiaHandle >= 0 ) {
        return ValsaLiaHandle;
      }

      // The name is passed as an ANSI string. It is freed right after CreateHandle returns, so the
      // native side must not keep the pointer.
      IntPtr adapterNamePointer = Marshal.StringToHGlobalAnsi( adapterName );
      ValsaLiaHandle = CreateHandle( adapterNamePointer, statusCallback, loggerCallback, endpointsCallback );

      // dispose of memory allocated for string
      Marshal.FreeHGlobal( adapterNamePointer );
      return ValsaLiaHandle;
    }

    public void FreeValsaLiaHandle() {
      // FreeHandle is called even when the handle is -1. The handle is reset to -1 whatever the
      // native response, which is only logged.
      int response = FreeHandle( ValsaLiaHandle );
      _log.Info( $"Free handle response: {response}" );
      ValsaLiaHandle = -1;
    }

    public ulong GetLUID() {
      // With no handle held, this returns 0 without calling into the native library.
      return ValsaLiaHandle < 0 ? 0 : GetAdapterLUID( ValsaLiaHandle );
    }

    private void CheckIfWintunDllExists() {
        string appDir = SandboxAssembliesCache.EntryAssemblyDirectory();
        // The file is looked up only in the entry assembly directory, not on the DLL search path.
        if ( !File.Exists( Path.Combine( appDir, "wintun.dll" ) ) ) {
            _log.Info( "WinTun.dll not found" );
            throw new ValsaLiaFailedException( "WinTun not found", null, VpnErrorType.ValsaLiaDllsNotFound );
        }
    }

    private void LoadLibrary() {
        _log.Info( "Loading WinTun" );
      // Throws ValsaLiaFailedException with ValsaLiaDllsNotFound before any load is tried.
      CheckIfWintunDllExists();
      string appDir = SandboxAssembliesCache.EntryAssemblyDirectory();
      LoadLibrary( Path.Combine( appDir, "wintun.dll" ) );
      _log.Info( "WinTun is loaded" );
    }
  }
}
