using System;

namespace Liberation.Vpn.ValsaLia.Management {
  public class ValsaliaStatusChangedEventArgs : EventArgs {
    /// <summary>
    /// Status is kept as a raw int; nothing here maps it to ValsaLiaState.
    /// </summary>
    public ValsaliaStatusChangedEventArgs( int status, ulong adapterLuid ) {
      Status = status;
      AdapterLuid = adapterLuid;
    }

    public int Status { get; }
    public ulong AdapterLuid { get; }
  }
}
