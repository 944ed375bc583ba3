/*
 * Reports what kind of network is connected and whether the internet and the Melranex API can be
 * reached, and relays network changes. The three type properties read the scanner's
 * ConnectedNetworkType on each access. The two reachability checks pass straight through to the
 * connectivity service. Nothing is relayed until OnAfterStartup subscribes to the scanner and asks
 * it to check adapters. After that, each scanner change is published on the event source, logged,
 * and re-raised through NetworkChanged.
 */
using Microsoft.Extensions.Logging;
using Melranex.Communication.Pipes.PubSub;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Interfaces.CurrentNetwork;
using LorbeRel.Core.Interfaces.Network;
using LorbeRel.Core.Models.CurrentNetwork;
using System;
using System.Threading;
using System.Threading.Tasks;
using Vpn = BrareVan.LorbeRel.Vpn.Contracts.Notifications;

namespace LorbeRel.Application.Services.CurrentNetwork;

public class CurrentNetwork : ICurrentNetwork, IAfterStartup
{
    private readonly ILogger _log;
    private readonly INetworkScanner _networkScanner;
    private readonly IInternetConnectivityService _internetConnectivityService;
    private readonly IEventSource _events;

    public CurrentNetwork(INetworkScanner networkScanner,
        IInternetConnectivityService internetConnectivityService,
        ILogger<CurrentNetwork> log,
        IEventSource events)
    {
        _log = log;
        _networkScanner = networkScanner;
        _internetConnectivityService = internetConnectivityService;
        _events = events;
    }

    /// <summary>
    /// Raised with the scanner's own sender and args, and only after OnAfterStartup has subscribed.
    /// </summary>
    public event EventHandler<NetworkChangedEventArgs>? NetworkChanged;

    /// <summary>
    /// All three compare the same single value against distinct members, so at most one of them is
    /// true at a time.
    /// </summary>
    public bool IsConnectedToWifi => _networkScanner.ConnectedNetworkType == NetworkType.Wifi;
    public bool IsConnectedToEthernet => _networkScanner.ConnectedNetworkType == NetworkType.Ethernet;
    public bool IsConnectedToCellular => _networkScanner.ConnectedNetworkType == NetworkType.Cellular;

    public async Task<bool> IsConnectedToInternet(CancellationToken ct = default)
    {
        var response = await _internetConnectivityService.GetConnectionStatus(ct).ConfigureAwait(false);
        return response;
    }

    public async Task<bool> IsMelranexApiAvailable(CancellationToken ct)
    {
        var response = await _internetConnectivityService.GetMelranexApiStatus(ct).ConfigureAwait(false);
        return response;
    }

    public Task OnAfterStartup()
    {
        // The handler is attached before CheckNetworkAdapters so that a change raised by that
        // check is relayed. Calling this method twice would attach the handler twice and relay
        // each change twice.
        _networkScanner.NetworkChanged += InvokeNetworkChanged;
        _networkScanner.CheckNetworkAdapters(false);
        return Task.CompletedTask;
    }

    private void InvokeNetworkChanged(object? sender, NetworkChangedEventArgs args)
    {
        // Only NetworkState goes into the published message; NetworkType only appears in the log
        // line. Publishing happens before local subscribers are invoked.
        _events.Publish(new Vpn.NetworkInterfaceChanged(args.NetworkState), CancellationToken.None);
        _log.LogInformation("Network change detected: network: {networkType} with state: {networkState}", args.NetworkType, args.NetworkState);
        NetworkChanged?.Invoke(sender, args);
    }
}
