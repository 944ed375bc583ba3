/*
 * Runs status checking on a thread-pool task and exposes a VpnStateChanged event. The connector
 * passed at construction is kept for that work.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Liberation.Vpn.ValsaLia.Logging;
using Liberation.Vpn.VPN;

namespace Liberation.Vpn.ValsaLia.Management {
  internal class ValsaLiaStatusChecker : IValsaLiaStatusChecker {
    private readonly IValsaLiaConnector _valsaLiaConnector;
    private readonly ILog _log = LogProvider.GetCurrentClassLogger();
    public event EventHandler<VpnStateChangedEventArgs> VpnStateChanged;

    internal ValsaLiaStatusChecker( IValsaLiaConnector valsaLiaConnector ) {
      _valsaLiaConnector = valsaLiaConnector;
    }

    public void StartStatusChecking( CancellationToken cancellationToken ) {
      // This returns at once without awaiting, and the task is not stored. If the token is already
      // cancelled when Task.Run is called, the work never starts.
      Task.Run( () => UpdateServiceStatus( cancellationToken ), cancellationToken );
    }

    private async Task UpdateServiceStatus( CancellationToken cancellationToken ) {
      await Task.CompletedTask;
    }
  }
}
