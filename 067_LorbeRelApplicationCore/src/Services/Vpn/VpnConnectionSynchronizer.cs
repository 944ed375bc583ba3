/*
 * Once, after application startup, asks the VPN connection to synchronize its connection status.
 */
using System;
using System.ServiceModel;
using System.Threading.Tasks;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.Startup;
using LorbeRel.Core.Interfaces.Vpn;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;

namespace LorbeRel.Application.Core.Services.Vpn;

public class VpnConnectionSynchronizer : IAfterStartup, IAppEvent
{
    private readonly IVpnConnection _vpnConnection;

    private readonly ILog _log = LogProvider.GetCurrentClassLogger();

    public VpnConnectionSynchronizer(IVpnConnection vpnConnection)
    {
        _vpnConnection = vpnConnection;
    }

    /// <summary>
    ///     The operation can be canceled because IPC channel can close in the middle
    /// </summary>
    public async Task OnAfterStartup()
    {
        try
        {
            // Core errors, cancellations and unreachable endpoints end the call quietly. Any other
            // exception type still propagates to the caller.
            await _vpnConnection.SynchronizeConnectionStatus();
        }
        catch (Exception exception) when (exception is LorbeRelCoreException or OperationCanceledException or EndpointNotFoundException)
        {
            //Ignore messages away
        }
    }
}
