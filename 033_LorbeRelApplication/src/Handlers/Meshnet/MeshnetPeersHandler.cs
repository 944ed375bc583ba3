/*
 * Turns meshnet events into device updates and follow-up events. A peer status change looks up the
 * device by hostname, sets its online flag and queues it in a dictionary keyed by IP. A 100 ms
 * debouncer then flushes that queue as one MeshnetPeersUpdated batch. A client connecting or
 * disconnecting looks up the device by IP, publishes an add or remove routing event, sets
 * IsRouting, and then publishes MeshnetRoutingPeerStatusChanged. The Enabled and Disabled meshnet
 * states publish a MeshnetPeersUpdated with no peers.
 */
using System.Collections.Concurrent;
using System.Net;
using MediatR;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using Liberation.OS;
using BrareVan.LorbeRel.Common.Extensions;
using LorbeRel.Core.Interfaces.Meshnet.Service;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Meshnet;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Core.Debouncer;

namespace LorbeRel.Application.Handlers.Meshnet;

public class MeshnetPeersHandler
    : IEventHandler<MeshnetPeerStatusChangedEvent>,
        IEventHandler<MeshnetClientDisconnectedEvent>,
        IEventHandler<MeshnetClientConnectedEvent>,
        IEventHandler<MeshnetStateEvent>
{
    private readonly IEventFacade _eventFacade;
    private readonly ILogger _logger;
    private readonly IMeshnetServiceDevices _meshnetServiceDevices;
    /// <summary>
    /// Keyed by device IP, so repeated status changes for one peer before a flush collapse into the
    /// latest device object.
    /// </summary>
    private readonly ConcurrentDictionary<string, LorbeRel.Core.Models.Meshnet.MeshnetDevice> _pendingUpdates = new();
    /// <summary>
    /// Shared by every PeerStatusChanged call, and NotifyPeersUpdated is scheduled through it with
    /// a 100 ms interval.
    /// </summary>
    private readonly Debouncer _updateDebouncer = new(TimeSpan.FromMilliseconds(100));

    public MeshnetPeersHandler(
        IEventFacade eventFacade,
        ILoggerFactory loggerFactory,
        IMeshnetServiceDevices meshnetServiceDevices)
    {
        _eventFacade = eventFacade;
        _meshnetServiceDevices = meshnetServiceDevices;
        _logger = loggerFactory.CreateLogger<MeshnetPeersHandler>();
    }

    public async Task Handle(MeshnetPeerStatusChangedEvent notification, CancellationToken cancellationToken)
    {
        await PeerStatusChanged(notification.PeerState);
    }

    public async Task Handle(MeshnetClientDisconnectedEvent notification, CancellationToken cancellationToken)
    {
        await RemoveRoutingPeer(notification.ClientIp);
    }

    public async Task Handle(MeshnetClientConnectedEvent notification, CancellationToken cancellationToken)
    {
        await AddRoutingPeer(notification.ClientIp);
    }

    private async Task PeerStatusChanged(MeshnetPeerStatusChanged peerStatus)
    {
        try
        {
            var device = await _meshnetServiceDevices.GetDeviceByHostName(peerStatus.Hostname);
            // A hostname with no matching device is ignored, and no update is queued.
            if (device == null)
            {
                return;
            }

            _logger.LogInformation(
                @"Peer '{DeviceIp}' changed status to '{State}'",
                device.DeviceIp,
                peerStatus.State);

            // Any state other than VpnState.Connected marks the device offline.
            device.IsOnline = peerStatus.State == VpnState.Connected;
            // Replaces any entry already queued for the same IP with this device.
            _pendingUpdates.AddOrUpdate(device.DeviceIp, device, (_, _) => device);

            _updateDebouncer
                .Debounce(() => NotifyPeersUpdated());
        }
        catch (Exception ex)
        {
            // Lookup failures are logged and swallowed, so this event handler does not throw.
            _logger.LogErrorReport(ex, @"Failed to find device to change its status");
        }
    }

    private async Task AddRoutingPeer(IPAddress ipAddress)
    {
        try
        {
            //we need to find a device to check if it is not inbound route to our devide.
            //if we route our own device then we don't need to route inbound and that leads to error and shows up messages for user
            var device = await _meshnetServiceDevices.GetDeviceByIp(ipAddress.ToString());

            // Only a device found by this IP gets the add routing event and the IsRouting flag. An
            // unknown IP still triggers the status change event below.
            if (device != null)
            {
                await _eventFacade.PublishAsync(new MeshnetAddRoutingPeerEvent(ipAddress));
                device.IsRouting = true;
            }

            await _eventFacade.PublishAsync(new MeshnetRoutingPeerStatusChanged());
        }
        catch (Exception ex)
        {
            _logger.LogErrorReport(ex, @"Failed to find IP address to add to peer list");
        }
    }

    private async Task RemoveRoutingPeer(IPAddress clientIPAddress)
    {
        // Unlike AddRoutingPeer, there is no try/catch here, so a lookup exception reaches the
        // caller of Handle.
        var device = await _meshnetServiceDevices.GetDeviceByIp(clientIPAddress.ToString());

        if (device != null)
        {
            await _eventFacade.PublishAsync(new MeshnetRemoveRoutingPeerEvent(clientIPAddress));
            device.IsRouting = false;
        }

        await _eventFacade.PublishAsync(new MeshnetRoutingPeerStatusChanged());
    }

    private void NotifyPeersUpdated()
    {
        // Takes a snapshot of the queued devices and empties the queue, so the next batch starts
        // empty.
        var peers = _pendingUpdates.Values.ToArray();
        _pendingUpdates.Clear();

        // A run with nothing queued publishes nothing.
        if (peers.Length == 0)
        {
            return;
        }

        _logger.LogInformation(@"Updating Meshnet peers {ips}", peers.Select(x => x.DeviceIp));
        // This is published without awaiting because the debounced callback is synchronous.
        _eventFacade.PublishAndForget(new MeshnetPeersUpdated(peers));
    }

    public async Task Handle(MeshnetStateEvent notification, CancellationToken cancellationToken)
    {
        switch (notification.State)
        {
            // Any other state falls through the switch with no action.
            case LorbeRel.Core.Models.Meshnet.MeshnetState.Disabled or LorbeRel.Core.Models.Meshnet.MeshnetState.Enabled:
                _logger.LogInformation(@"Updating Meshnet peers. State: {state}", notification.State);
                // Unlike the batched path, this MeshnetPeersUpdated carries no peers, and it
                // honours the handler's cancellation token.
                await _eventFacade.PublishAsync(new MeshnetPeersUpdated(), cancellationToken);
                break;
        }
    }
}
