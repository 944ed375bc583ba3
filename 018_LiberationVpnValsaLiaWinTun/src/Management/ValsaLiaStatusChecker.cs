/*
 * Holds a connector and, on request, starts UpdateServiceStatus on the thread pool without
 * awaiting it. Subscribers listen for changes on VpnStateChanged.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Liberation.Vpn.ValsaLia.WinTun.Logging;
using Liberation.Vpn.Utilities;
using Liberation.Vpn.VPN;

namespace Liberation.Vpn.ValsaLia.WinTun.Management
{
    internal class ValsaLiaStatusChecker : IValsaLiaStatusChecker
    {
        private readonly IValsaLiaConnector _valsaLiaConnector;
        readonly ILog _log = LogProvider.GetCurrentClassLogger();

        internal ValsaLiaStatusChecker(IValsaLiaConnector valsaLiaConnector)
        {
            _valsaLiaConnector = valsaLiaConnector;
        }

        public void StartStatusChecking(CancellationToken cancellationToken)
        {
            // The task is neither awaited nor kept, so this returns at once. A token that is
            // already cancelled stops the task from starting.
            Task.Run(() => UpdateServiceStatus(cancellationToken), cancellationToken);
        }

        public event EventHandler<VpnStateChangedEventArgs> VpnStateChanged;

        private async Task UpdateServiceStatus(CancellationToken cancellationToken)
        {
        }
    }
}
