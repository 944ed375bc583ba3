/*
 * Performs the disconnect used when the current Wi-Fi is trusted. It acts only when the current
 * connection was started with the Vpn origin and the active server is not an exit node. It then
 * aborts any pause and publishes a legacy disconnect request tagged with the AutoConnect origin.
 * Neither step is awaited, so the returned task is always already completed.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Requests;
using LorbeRel.Core.Interfaces.AutoDisconnector;

namespace LorbeRel.Application.Services.AutoDisconnect;

public class AutoDisconnector : IAutoDisconnector
{
    private readonly IVpnConnectionPauseService _vpnConnectionPauseService;
    private readonly IVpnConnectionStateService _vpnConnectionStateService;
    private readonly ILogger _log;
    private readonly IEventFacade _eventFacade;

    /// <summary>
    /// Same service type as _vpnConnectionStateService; connection parameters are read through this
    /// field and the active server through the other.
    /// </summary>
    private readonly IVpnConnectionStateService _stateService;

    public AutoDisconnector(
        IVpnConnectionPauseService vpnConnectionPauseService,
        IVpnConnectionStateService vpnConnectionStateService,
        ILogger<AutoDisconnector> log,
        IEventFacade eventFacade,
        IVpnConnectionStateService stateService)
    {
        _vpnConnectionPauseService = vpnConnectionPauseService;
        _vpnConnectionStateService = vpnConnectionStateService;
        _log = log;
        _eventFacade = eventFacade;
        _stateService = stateService;
    }

    public Task Disconnect()
    {
        var connectionParameters = _stateService.ConnectionParameters;
        // Missing connection parameters or missing analytics data count as a non-Vpn origin, so
        // nothing is disconnected.
        var isConnectionOriginNotVpn = connectionParameters == null ||
            connectionParameters.AnalyticsData?.Origin != LorbeRel.Core.Models.Analytics.ConnectOrigin.Vpn;

        if (_vpnConnectionStateService.ActiveServer?.ServerConnectRelatedInfo.IsExitNode == true
            || isConnectionOriginNotVpn)
        {
            return Task.CompletedTask;
        }

        _log.LogInformation("Disconnecting because Wi-Fi is trusted");

        // The pause abort is not awaited; its failure is handed to SafeIgnore with the logger and
        // does not stop the disconnect request.
        _ = _vpnConnectionPauseService.AbortPause().SafeIgnore(_log);
        var analyticsData = new LorbeRel.Core.Models.Analytics.DisconnectAnalyticsData
        {
            Origin = LorbeRel.Core.Models.UiStates.DisconnectOrigin.AutoConnect
        };
        _eventFacade.PublishAndForget(new LegacyDisconnectRequested(analyticsData));

        return Task.CompletedTask;
    }
}
