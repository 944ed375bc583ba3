using System.Threading.Tasks;
using LorbeRel.Core.Models.VpnProxy;
using Melranex.Communication.Ipc.Discovery;

namespace LorbeRel.Service.VpnService;

/// <summary>
/// The clients VpnEventsCallback talks to: each call goes to every app channel that serves
/// IVpnServiceCallbackGrpc at the time of the call; a failing client is logged and skipped.
/// </summary>
public class VpnServiceCallbackClients : IVpnServiceCallbackGrpc
{
    private readonly PipeCaller<IVpnServiceCallbackGrpc> _clients;

    public VpnServiceCallbackClients(IPipeDiscovery pipeDiscovery)
    {
        _clients = pipeDiscovery.GetCaller<IVpnServiceCallbackGrpc>();
    }

    public void OnVpnStateChanged(VpnStateChangedArgsProxy vpnStateChangedArgs)
    {
        InvokeAll(client => client.OnVpnStateChanged(vpnStateChangedArgs));
    }

    public void VpnErrorOccurred(VpnErrorOccurredArgsProxy vpnErrorOccurredArgs)
    {
        InvokeAll(client => client.VpnErrorOccurred(vpnErrorOccurredArgs));
    }

    public void VpnReconnectOnErrorOccurred(VpnReconnectOnErrorOccurredEventArgsProxy vpnReconnectOnErrorOccurredEventArgs)
    {
        InvokeAll(client => client.VpnReconnectOnErrorOccurred(vpnReconnectOnErrorOccurredEventArgs));
    }

    private void InvokeAll(System.Action<IVpnServiceCallbackGrpc> call)
    {
        _clients.InvokeAll(client =>
        {
            call(client);
            return Task.CompletedTask;
        }).SafeIgnore();
    }
}
