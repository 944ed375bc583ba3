/*
 * COM interop declarations for the Windows network configuration API: a root configuration object,
 * an enumerator over its components, per-component queries, binding paths and a write lock. Every
 * method returns the HRESULT enum declared at the bottom, which HRESULTExtensions.Ok can turn into
 * a NetworkException.
 */
using System;
using System.Runtime.InteropServices;

namespace Liberation.Network.COM
{
  /// <summary>
  /// Methods of an IUnknown-based ComImport interface map to vtable slots in declaration order, so
  /// reordering, adding or removing a method here calls the wrong native function; the Guid must
  /// match the native interface ID.
  /// </summary>
  [ComImport, Guid("C0E8AE92-306E-11D1-AACF-00805FC1270E"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  internal interface IEnumNetCfgComponent
  {
    /// <summary>
    /// rgelt is a single reference, so each call yields at most one component; pceltFetched reports
    /// whether one came back.
    /// </summary>
    HRESULT Next(uint celt, out INetCfgComponent rgelt, out uint pceltFetched);

    HRESULT Skip(uint celt);

    HRESULT Reset();

    HRESULT Clone(out IEnumNetCfgComponent ppenum);
  }

  [ComImport, Guid("C0E8AE93-306E-11D1-AACF-00805FC1270E"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  internal interface INetCfg
  {
    HRESULT Initialize(IntPtr pvReserved);

    HRESULT Uninitialize();

    HRESULT Apply();

    HRESULT Cancel();

    HRESULT EnumComponents(ref Guid pguidClass, out IEnumNetCfgComponent ppenumComponent);

    HRESULT FindComponent(string pszwInfId, out INetCfgComponent pComponent);

    HRESULT QueryNetCfgClass(ref Guid pguidClass, ref Guid riid, out IntPtr ppvObject);
  }

  [ComImport, Guid("C0E8AE96-306E-11D1-AACF-00805FC1270E"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  internal interface INetCfgBindingPath
  {
    /// <summary>
    /// The other path is passed as a plain object, marshalled as an IUnknown pointer.
    /// </summary>
    HRESULT IsSamePathAs([In] [MarshalAs(UnmanagedType.IUnknown)] object pPath);

    HRESULT IsSubPathOf([In] [MarshalAs(UnmanagedType.IUnknown)] object pPath);

    HRESULT IsEnabled();

    /// <summary>
    /// UnmanagedType.Bool marshals the flag as a four-byte Win32 BOOL.
    /// </summary>
    HRESULT Enable([MarshalAs(UnmanagedType.Bool)] bool fEnable);

    HRESULT GetPathToken([MarshalAs(UnmanagedType.LPWStr)] out string ppszwPathToken);

    HRESULT GetOwner(out INetCfgBindingPath ppComponent);

    HRESULT GetDepth([MarshalAs(UnmanagedType.U4)] out int pcInterfaces);

    HRESULT EnumBindingInterfaces([MarshalAs(UnmanagedType.IUnknown)] out object ppenumInterface);
  }

  [ComImport, Guid("C0E8AE99-306E-11D1-AACF-00805FC1270E"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  internal interface INetCfgComponent
  {
    /// <summary>
    /// String results come back as raw pointers, so the caller must read the text from the IntPtr
    /// itself.
    /// </summary>
    HRESULT GetDisplayName(out IntPtr ppszwDisplayName);

    HRESULT SetDisplayName(string pszwDisplayName);

    HRESULT GetHelpText(out IntPtr pszwHelpText);

    HRESULT GetId(out IntPtr ppszwId);

    HRESULT GetCharacteristics(out int pdwCharacteristics);

    HRESULT GetInstanceGuid(out Guid pGuid);

    HRESULT GetPnpDevNodeId(out IntPtr ppszwDevNodeId);

    HRESULT GetClassGuid(out Guid pGuid);

    HRESULT GetBindName(out IntPtr ppszwBindName);

    HRESULT GetDeviceStatus(out uint pulStatus);

    HRESULT OpenParamKey(out IntPtr phkey);

    HRESULT RaisePropertyUi(IntPtr hwndParent, int dwFlags, IntPtr punkContext);
  }

  [ComImport, Guid("C0E8AE9F-306E-11D1-AACF-00805FC1270E"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  internal interface INetCfgLock
  {
    HRESULT AcquireWriteLock(int cmsTimeout, string pszwClientDescription, out IntPtr ppszwClientDescription);

    HRESULT ReleaseWriteLock();

    HRESULT IsWriteLocked(out IntPtr ppszwClientDescription);
  }

  /// <summary>
  /// Bit values, so both directions combine as 3.
  /// </summary>
  internal enum ENUM_BINDING_PATHS_FLAGS
  {
    EBP_ABOVE = 0x00000001,
    EBP_BELOW = 0x00000002
  }

  internal enum HRESULT
  {
    S_OK = 0,
    S_FALSE = 1,
    /// <summary>
    /// unchecked is needed because 0x80004002 exceeds int.MaxValue; as an int it is negative, so
    /// every failure code here is below zero while S_OK and S_FALSE are not.
    /// </summary>
    E_NOINTERFACE = unchecked((int)0x80004002),
    E_NOTIMPL = unchecked((int)0x80004001),
    E_FAIL = unchecked((int)0x80004005)
  }
}
