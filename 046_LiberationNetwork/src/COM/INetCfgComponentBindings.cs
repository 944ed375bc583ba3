using System.Runtime.InteropServices;

namespace Liberation.Network.COM
{
  /// <summary>
  /// Method order follows the native vtable; only EnumBindingPaths is called.
  /// </summary>
  [ComImport, Guid("C0E8AE9E-306E-11D1-AACF-00805FC1270E"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  internal interface INetCfgComponentBindings
  {
    HRESULT BindTo(INetCfgComponent pnccItem);

    HRESULT UnbindFrom(INetCfgComponent pnccItem);

    HRESULT SupportsBindingInterface(uint dwFlags, [MarshalAs(UnmanagedType.LPWStr)] string pszwInterfaceName);

    HRESULT IsBoundTo(INetCfgComponent pnccItem);

    HRESULT IsBindableTo(INetCfgComponent pnccItem);

    /// <summary>
    /// dwFlags takes ENUM_BINDING_PATHS_FLAGS values.
    /// </summary>
    HRESULT EnumBindingPaths(uint dwFlags, out IEnumNetCfgBindingPath ppIEnum);
  }

  [ComImport, Guid("C0E8AE91-306E-11D1-AACF-00805FC1270E"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  internal interface IEnumNetCfgBindingPath
  {
    /// <summary>
    /// As with IEnumNetCfgComponent, one path per call, so celt should stay 1.
    /// </summary>
    HRESULT Next(uint celt, out INetCfgBindingPath rgelt, out int pceltFetched);

    HRESULT Skip(uint celt);

    HRESULT Reset();

    HRESULT Clone(out IEnumNetCfgBindingPath ppenum);
  }
}
