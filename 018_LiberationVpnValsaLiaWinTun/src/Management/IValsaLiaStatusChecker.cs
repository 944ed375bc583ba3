/*
 * Contract for starting background VPN status checks that report changes through the
 * VpnStateChanged event.
 */
using System;
using System.Threading;
using Liberation.Vpn.VPN;

namespace Liberation.Vpn.ValsaLia.WinTun.Management
{
    public interface IValsaLiaStatusChecker
    {
        void StartStatusChecking(CancellationToken cancellationToken);

        event EventHandler<VpnStateChangedEventArgs> VpnStateChanged;
    }
}
