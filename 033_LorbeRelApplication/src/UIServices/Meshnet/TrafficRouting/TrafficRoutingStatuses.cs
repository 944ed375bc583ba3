/*
 * Shows how many Meshnet peers traffic is being routed through, kept as a set of their IP
 * addresses. Add and remove events update the set and rewrite the view model's status. A language
 * change re-renders the same count in the new language. A count of zero gives an empty status.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Application.ViewModels.Meshnet.TrafficRouting;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Resources;
using System.Net;

namespace LorbeRel.Application.UIServices.Meshnet.TrafficRouting;

public class TrafficRoutingStatuses
    : IEventHandler<LocalizationLanguageChanged>
    , IUiEventHandler<MeshnetRemoveRoutingPeerEvent>
    , IUiEventHandler<MeshnetAddRoutingPeerEvent>
{
    private readonly HashSet<IPAddress> _devicesRouting = new();
    private readonly MeshnetTrafficRoutingMainViewModel _trafficRoutingMainViewModel;

    public TrafficRoutingStatuses(MeshnetTrafficRoutingMainViewModel trafficRoutingMainViewModel)
    {
        _trafficRoutingMainViewModel = trafficRoutingMainViewModel;
    }

    public Task Handle(LocalizationLanguageChanged notification, CancellationToken ct)
    {
        _trafficRoutingMainViewModel.Status = GetRoutingStatusFormatted(_devicesRouting.Count);
        return Task.CompletedTask;
    }

    private static string GetRoutingStatusFormatted(int deviceCount) => deviceCount > 0
        ? TranslationKeys.DevicesRouting.GetValue(deviceCount)
        : string.Empty;

    public Task Handle(MeshnetRemoveRoutingPeerEvent notification, CancellationToken cancellationToken)
    {
        // Removing an address that is not in the set still rewrites the status with the unchanged
        // count.
        _devicesRouting.Remove(notification.IPAddress);
        _trafficRoutingMainViewModel.Status = GetRoutingStatusFormatted(_devicesRouting.Count);
        return Task.CompletedTask;
    }

    public Task Handle(MeshnetAddRoutingPeerEvent notification, CancellationToken cancellationToken)
    {
        // A duplicate add returns early without touching the status. For example, adding the same
        // address twice leaves the count at 1.
        if (_devicesRouting.Contains(notification.IPAddress))
        {
            return Task.CompletedTask;
        }

        _devicesRouting.Add(notification.IPAddress);
        _trafficRoutingMainViewModel.Status = GetRoutingStatusFormatted(_devicesRouting.Count);
        return Task.CompletedTask;
    }
}
