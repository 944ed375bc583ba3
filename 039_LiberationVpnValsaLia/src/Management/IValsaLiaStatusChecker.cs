/*
 * Declares a checker that is started with a cancellation token and raises VpnStateChanged events.
 */
using System;
using System.Threading;
using Liberation.Vpn.VPN;

namespace Liberation.Vpn.ValsaLia.Management {
  public interface IValsaLiaStatusChecker {
    void StartStatusChecking( CancellationToken cancellationToken );
    event EventHandler<VpnStateChangedEventArgs> VpnStateChanged;
  }
}
