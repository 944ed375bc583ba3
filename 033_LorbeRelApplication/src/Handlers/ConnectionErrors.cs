/*
 * Turns VPN manager error notifications into ConnectionErrorMessage events for the rest of the
 * app, unless the continuous retry feature is switched on. The notification goes through the
 * OpenVPN error formatter. The formatted text is published together with the original error and
 * whether the target server is an exit node.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Messages.Connection;

namespace LorbeRel.Application.Handlers;

public class ConnectionErrors : IEventHandler<VpnManagerErrorOccurred>
{
    private readonly IEventFacade _eventFacade;
    private readonly IOpenVpnErrorFormatter _openVpnErrorFormatter;
    private readonly IOptionsMonitor<SharedFeatureConfig> _sharedFeatureConfig;

    public ConnectionErrors(
        IEventFacade eventFacade,
        IOpenVpnErrorFormatter openVpnErrorFormatter,
        IOptionsMonitor<SharedFeatureConfig> sharedFeatureConfig)
    {
        _eventFacade = eventFacade;
        _openVpnErrorFormatter = openVpnErrorFormatter;
        _sharedFeatureConfig = sharedFeatureConfig;
    }

    public async Task Handle(VpnManagerErrorOccurred notification, CancellationToken ct)
    {
        // CurrentValue is read on every notification, so a configuration reload that changes the
        // flag affects the next error without recreating the handler.
        if (_sharedFeatureConfig.CurrentValue.ContinuousRetryFlowEnabled)
        {
            // Handled by ContinuousRetry, there are no error messages
            return;
        }

        var formattedErrorMessage = _openVpnErrorFormatter.GetFormattedError(notification);
        var errorMessage = new ConnectionErrorMessage(
            formattedErrorMessage,
            notification.Error,
            notification.ServerDescription.ServerConnectRelatedInfo.IsExitNode);

        await _eventFacade.PublishAsync(errorMessage, ct);
    }
}
