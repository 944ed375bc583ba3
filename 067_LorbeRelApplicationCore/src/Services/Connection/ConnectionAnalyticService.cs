/*
 * Turns the analytics data on a UI connect request into analytics events. The connection type sets
 * a default action name. The analytic type then picks a category code and a trigger name. The code
 * then raises a UiConnectionClickNotification on the messaging bus and, for most types, publishes
 * UiConnectionClicked through the event facade. It also raises a snooze-resume notification when
 * the connection comes out of a pause. Meshnet traffic and unknown types leave early with their
 * own handling.
 */
using System;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.Connection;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.Meshnet.ConnectToDevice;
using LorbeRel.Core.Models.Notifications.Connection;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;
using LorbeRel.Shared;
using UiConnectionClickNotification = LorbeRel.Core.Models.Notifications.UiConnectionClickNotification;
using SnoozeResumeNotification = LorbeRel.Core.Models.Notifications.SnoozeResumeNotification;

namespace LorbeRel.Application.Core.Services.Connection;

public class ConnectionAnalyticService : IConnectionAnalyticService
{
    private readonly ILog _log = LogProvider.GetCurrentClassLogger();

    /// <summary>
    /// The messaging bus carries the notification objects, while the event facade carries the
    /// UiConnectionClicked events.
    /// </summary>
    private readonly IMessagingBus _messagingBus;
    private readonly IEventFacade _eventFacade;

    public ConnectionAnalyticService(IMessagingBus messagingBus, IEventFacade eventFacade)
    {
        _messagingBus = messagingBus;
        _eventFacade = eventFacade;
    }

    /// <summary>
    /// Returns without raising anything when AnalyticsData is null. Only the
    /// UiConnectionClickNotification is awaited. The other events are started and either passed to
    /// SafeIgnore or not awaited, so callers do not wait for them.
    /// </summary>
    public async Task RaiseConnectionIntentAnalytics(UiConnectParameters connectParameters)
    {
        if (connectParameters.AnalyticsData == null)
        {
            _log.Debug("RaiseConnectionIntentAnalytics AnalyticsData is null");
            return;
        }

        // Computed before the switch so every case has a default, and only the P2p specialty case
        // replaces it. Example: ConnectionType.City yields connect_to_city unless the analytic
        // type is SecondaryTileSpecialtyServerP2p, which gives connect_from_search.
        var actionType = GetAnalyticsActionTypeByConnectionType(connectParameters.ConnectionType);
        string? source = null;
        // Default intent code for every case except AutoConnectRetry, which replaces it with
        // CustomAnalyticName.
        string? intent = "619rxyo309";
        string? category = null;
        string? intentTrigger = null;

        // Each case sets the category code and the trigger name sent later in UiConnectionClicked.
        // Cases that return skip every event after the switch.
        switch (connectParameters.AnalyticsData?.ConnectionAnalyticType ?? ConnectionAnalyticType.Unknown)
        {
            case ConnectionAnalyticType.TrayHome:
                category = "463iyaj234";
                // TrayHome sends an empty trigger name rather than leaving it unset.
                intentTrigger = string.Empty;
                break;

            case ConnectionAnalyticType.TrayQuickConnect:
                category = "463iyaj234";
                intentTrigger = "quick_connect";
                break;

            case ConnectionAnalyticType.LauncherJumpList:
                category = "870uioi332";
                intentTrigger = "jump_list";
                break;

            case ConnectionAnalyticType.LauncherTileQuickConnect:
                category = "239wwft840";
                intentTrigger = "quick_connect";
                break;

            case ConnectionAnalyticType.LauncherSecondaryTileRecents:
                category = "115pbqk883";
                intentTrigger = "recent_sidepanel";
                break;

            case ConnectionAnalyticType.TrayOpenConnectionRecents:
                category = "243wqxq873";
                intentTrigger = "recent_tray";
                break;

            case ConnectionAnalyticType.SecondaryTileSpecialtyServer:
                category = "860xpmg243";
                intentTrigger = "sidepanel";
                break;

            case ConnectionAnalyticType.SecondaryTileSpecialtyServerOnionOver:
                category = "696uqpy157";
                intentTrigger = "sidepanel";
                break;

            case ConnectionAnalyticType.SecondaryTileSpecialtyServerOnionOverObfuscatedServers:
                category = "216hmsm380";
                intentTrigger = "sidepanel";
                break;

            case ConnectionAnalyticType.SecondaryTileSpecialtyServerP2p:
                category = "395wqlm918";
                intentTrigger = "sidepanel";
                actionType = "connect_from_search";
                break;

            case ConnectionAnalyticType.LauncherSecondaryTileFavorites:
                category = "624prbu841";
                // Favorites and Recommended take the trigger from the caller-supplied
                // CustomAnalyticName instead of a fixed name.
                intentTrigger = connectParameters.AnalyticsData.CustomAnalyticName;
                break;

            case ConnectionAnalyticType.SecondaryTilesRecommended:
                category = "929nvif186";
                intentTrigger = connectParameters.AnalyticsData.CustomAnalyticName;
                break;

            case ConnectionAnalyticType.TriggeredFromMap:
                category = "773wdka255";
                intentTrigger = "map";
                break;

            // AutoConnectRetry sets no category. It adds a source code only when the
            // AutoConnectRetry flag is set, and takes its intent from CustomAnalyticName. When the
            // connection comes from a pause, it publishes a connect_auto_resume click here,
            // because the general UiConnectionClicked below is skipped for this type.
            case ConnectionAnalyticType.AutoConnectRetry:
                source = connectParameters.AnalyticsData.AutoConnectRetry ? "186zfi950" : null;
                intent = connectParameters.AnalyticsData.CustomAnalyticName;
                if (connectParameters.AnalyticsData.ConnectionFromPause)
                {
                    _eventFacade.Publish(new UiConnectionClicked("connect_auto_resume")).SafeIgnore();
                }
                break;

            case ConnectionAnalyticType.MeshnetSendTrafficToDevice:
                // Meshnet traffic only records an attempt time in UTC and returns. No click
                // notification or snooze-resume event is raised, even when ConnectionFromPause is
                // set.
                _messagingBus.RaiseEvent(new MeshnetConnectionToDeviceAttemptNotification(DateTime.UtcNow)).SafeIgnore();
                return;
            case ConnectionAnalyticType.Unknown:
            // Unknown and any unlisted type stop here with a debug log.
            default:
                _log.Debug("RaiseConnectionIntentAnalytics ConnectionAnalyticType was not selected for connection");
                return;

            // Other reaches the shared events with no category or trigger set. Like
            // AutoConnectRetry, it skips the UiConnectionClicked publish.
            case ConnectionAnalyticType.Other:
                break;
        }

        // Awaited, so the remaining events go out only after the bus call completes; an exception
        // here ends the method before they are sent.
        await _messagingBus.RaiseEvent(new UiConnectionClickNotification(category!, intent!, source));

        // Every type that reaches this point, except AutoConnectRetry and Other, also publishes
        // UiConnectionClicked with its trigger and action type.
        if (connectParameters.AnalyticsData?.ConnectionAnalyticType != ConnectionAnalyticType.AutoConnectRetry &&
            connectParameters.AnalyticsData?.ConnectionAnalyticType != ConnectionAnalyticType.Other)
        {
            _eventFacade.Publish(new UiConnectionClicked(intentTrigger!, actionType));

        }

        // Runs for every type that reaches this point. The flag is true for AutoConnectRetry and
        // false for any other type.
        if (connectParameters.AnalyticsData!.ConnectionFromPause)
        {
            _messagingBus.RaiseEvent(new SnoozeResumeNotification(connectParameters.AnalyticsData.ConnectionAnalyticType ==
                                                                  ConnectionAnalyticType.AutoConnectRetry)).SafeIgnore();
        }
    }

    /// <summary>
    /// Maps the connection type to the default action name, and null or unlisted types give an
    /// empty string. Country and Server share connect_to_country. Group, CountryGroup, Region and
    /// ConnectedDeviceSendTraffic share connect_to_category.
    /// </summary>
    private static string GetAnalyticsActionTypeByConnectionType(ConnectionType? connectionType)
    {
        return connectionType switch
        {
            ConnectionType.Country => "connect_to_country",
            ConnectionType.City => "connect_to_city",
            ConnectionType.Group => "connect_to_category",
            ConnectionType.CountryGroup => "connect_to_category",
            ConnectionType.Server => "connect_to_country",
            ConnectionType.QuickConnect => "quick_connect",
            ConnectionType.Device => "connect_to_peer",
            ConnectionType.Region => "connect_to_category",
            ConnectionType.ConnectedDeviceSendTraffic => "connect_to_category",

            _ => string.Empty
        };
    }
}
