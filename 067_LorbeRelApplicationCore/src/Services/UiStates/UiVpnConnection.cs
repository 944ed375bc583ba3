/*
 * Bridges UI commands to the VPN connection layer. Connect checks feature compatibility, resolves
 * the connection type and protocol, and records the parameters as the latest intent. It then
 * raises analytics, calls the underlying connection and saves the intent to settings. Pause
 * disconnects and schedules a delayed task that can reconnect by intent, using the connection type
 * and server captured when the pause began; Resume runs that task at once and AbortPause cancels
 * it. Connect and Disconnect share one cancellation token source that is replaced after each call,
 * while VPN status events are republished as UI state carrying the latest connect parameters.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Application.Core.Errors;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.Connection;
using LorbeRel.Core.Interfaces.Logging;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.UiStates;
using LorbeRel.Core.Interfaces.Vpn;
using LorbeRel.Core.Messages;
using LorbeRel.Core.Messages.Connection;
using LorbeRel.Core.Messages.Status;
using LorbeRel.Core.Messages.UiStates;
using LorbeRel.Core.Messages.Vpn;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;
using LorbeRel.Shared;
using ConnectionType = LorbeRel.Core.Models.UiStates.ConnectionType;
using VpnConnectionStatusChanged = LorbeRel.Core.Messages.Connection.VpnConnectionStatusChanged;
using LorbeRel.EventFacade.Infrastructure;
using PauseTimerStopRequested = BrareVan.LorbeRel.Vpn.Contracts.Notifications.PauseTimerStopRequested;
using ConnectionErrorMessage = BrareVan.LorbeRel.Vpn.Contracts.Notifications.ConnectionErrorMessage;

namespace LorbeRel.Application.Core.Services.UiStates
{
    /// <summary>
    /// Handles VpnConnectionStatusChanged to mirror VPN state into UI state, and ConnectRequested
    /// to start a quick connect.
    /// </summary>
    public class UiVpnConnection : IUiVpnConnection, 
        IEventHandler<VpnConnectionStatusChanged>,
        IEventHandler<ConnectRequested>
    {
        private readonly IVpnConnectionService _service;
        private readonly IEventFacade _eventFacade;
        private readonly IVpnConnection _vpnConnection;
        private readonly IAppSettingsManager _settingsManager;
        private readonly IMessagingBus _messagingBus;
        private readonly IAutoConnectResolver _autoConnectResolver;
        private readonly IServerPicker _serverPicker;
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();
        /// <summary>
        /// The single pending resume timer; it stays null until the first Pause, so Snoozing and
        /// Resume treat null as not paused.
        /// </summary>
        private DispatcherTimerDelayedTask _resumeTask;
        /// <summary>
        /// Disconnect cancels this source so that a Connect awaiting the VPN connection sees
        /// cancellation; VerifyTokenCancellation then swaps in a fresh source so the next connect
        /// does not start already cancelled.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();
        private readonly ILoggerQueue _loggerQueue;

        private readonly IConnectionCompatibilityService _connectionCompatibilityService;
        private readonly IConnectionAnalyticService _connectionAnalyticService;

        /// <summary>
        /// Set inside Connect after type and protocol are resolved but before the VPN call, so it
        /// keeps the intent even when that call fails or is cancelled; State, Handle and
        /// ConnectByIntent all read it.
        /// </summary>
        private UiConnectParameters _latestConnectionParameters;
        /// <summary>
        /// Captured from settings when Pause starts, so the reconnect after the pause uses the type
        /// in force at that moment rather than any later one.
        /// </summary>
        private ConnectionType _pausedConnectionType;
        /// <summary>
        /// Set by the resume callback and read-and-cleared by the next Connect, so it affects
        /// exactly one compatibility check.
        /// </summary>
        private bool _wasSnoozed;

        public UiVpnConnection(IVpnConnectionService service, 
            IEventFacade eventFacade, 
            IVpnConnection vpnConnection,
            IAppSettingsManager settingsManager,
            IMessagingBus messagingBus,
            IAutoConnectResolver autoConnectResolver,
            IServerPicker serverPicker,
            ILoggerQueue loggerQueue,
            IConnectionCompatibilityService connectionCompatibilityService,
            IConnectionAnalyticService connectionAnalyticService)
        {
            _service = service;
            _eventFacade = eventFacade;
            _vpnConnection = vpnConnection;
            _settingsManager = settingsManager;
            _messagingBus = messagingBus;
            _autoConnectResolver = autoConnectResolver;
            _serverPicker = serverPicker;
            _loggerQueue = loggerQueue;
            _eventFacade = eventFacade;
            _connectionCompatibilityService = connectionCompatibilityService;
            _connectionAnalyticService = connectionAnalyticService;
        }

        /// <summary>
        /// Asks the service for status; the listed exception types mean status could not be
        /// obtained, and are reported as Disconnected with no description while still carrying the
        /// latest parameters.
        /// </summary>
        public async Task<UiConnectionState> State()
        {
            try
            {
                var state = await _service.Status(false);

                return new UiConnectionState(state.State, state.Description, _latestConnectionParameters);
            }
            catch (Exception ex)
                when (ex is LorbeRelCoreException
                    || ex is OperationCanceledException
                    || ex is System.ServiceModel.EndpointNotFoundException
                    || ex is ArgumentException)
            {
                return new UiConnectionState(VpnState.Disconnected, null, _latestConnectionParameters);
            }
        }

        public async Task Connect(UiConnectParameters uiConnectParameters)
        {
            _loggerQueue.Enqueue($"Executing connect using Connect UiVpnConnection");
            _loggerQueue.Enqueue(Environment.StackTrace);
            try
            {
                // The flag is cleared before the compatibility check, so it is consumed even when
                // the check rejects the connect.
                var snoozeState = _wasSnoozed;
                _wasSnoozed = false;
                // On rejection only the turn-off dialogs are started, without awaiting them; any
                // pause keeps running and the latest parameters stay unchanged.
                if (!await _connectionCompatibilityService.ResolveConnectionCompatibilites(uiConnectParameters.Query.ServerGroup, snoozeState))
                {
                    _connectionCompatibilityService.ResolveFeatureTurnOffByDialogs().SafeIgnore();
                    return;
                }

                // A real connect attempt ends any running snooze and publishes the pause-ended
                // notifications.
                AbortPause();
                uiConnectParameters.ConnectionType = ResolveUiConnectionType(uiConnectParameters);
                // The query is rebuilt because the compatibility service may return a different
                // protocol for the group; group, country and city are copied unchanged.
                uiConnectParameters.Query = new VpnServerQuery(
                    await _connectionCompatibilityService.ResolveConnectionProtocol(uiConnectParameters.Query.ServerGroup),
                    uiConnectParameters.Query.ServerGroup,
                    uiConnectParameters.Query.CountryId,
                    uiConnectParameters.Query.CityId);
                _latestConnectionParameters = uiConnectParameters;

                await _connectionAnalyticService.RaiseConnectionIntentAnalytics(uiConnectParameters);
                LogConnectionInformation(uiConnectParameters);
                // Passes the shared token, so a concurrent Disconnect can abort this call with
                // OperationCanceledException.
                await _vpnConnection.Connect(uiConnectParameters.Query, uiConnectParameters.DirectServerToConnect, _cancellationTokenSource.Token);
                // The intent is saved only after the VPN call returns without throwing; a failed
                // or cancelled connect leaves settings untouched.
                PersistConnectionIntent(uiConnectParameters);
            }
            catch (LorbeRelCoreException ex)
            {
                // Core errors are shown as an unhandled connection error on the UI thread; the
                // publish is not awaited.
                _eventFacade.PublishOnUIThreadAsync(new ConnectionErrorMessage(ex.Message, VpnErrorType.Unhandled, false)).SafeIgnore();
            }
            catch (OperationCanceledException)
            {
                _log.Debug("UiVpnConnection Connect attempt cancelled");
            }
            finally
            {
                // Runs on success, error and cancellation alike, so every connect ends with a
                // fresh token source.
                VerifyTokenCancellation();
            }
        }

        private void LogConnectionInformation(UiConnectParameters uiConnectParameters)
        {
            _log.Debug($"Connect information. Protocol:{uiConnectParameters.Query.Protocol} "
                + $"ServerGroup:{uiConnectParameters.Query.ServerGroup} "
                + $"CountryId:{uiConnectParameters.Query.CountryId} "
                + $"CityId:{uiConnectParameters.Query.CityId} "
                + $"DirectServer:{uiConnectParameters.DirectServerToConnect?.ServerConnectRelatedInfo.Name} "
                + $"UiConnectionType:{uiConnectParameters.ConnectionType} ");
        }

        /// <summary>
        /// An explicit type always wins. Otherwise any group other than Standard and P2P maps to
        /// the TechnologyTriggered family, and within each family the choice falls from direct
        /// server to city to country to a default. For example, a Standard query with CityId 5 and
        /// no direct server gives CityBased, while the same query in another group gives
        /// TechnologyTriggeredCityBased.
        /// </summary>
        private ConnectionType ResolveUiConnectionType(UiConnectParameters uiConnectParameters)
        {
            if (uiConnectParameters.ConnectionType != null)
            {
                return uiConnectParameters.ConnectionType.Value;
            }

            if (uiConnectParameters.Query.ServerGroup != ServerGroup.Standard
                && uiConnectParameters.Query.ServerGroup != ServerGroup.P2P)
            {
                if (uiConnectParameters.DirectServerToConnect != null)
                {
                    return ConnectionType.TechnologyTriggeredCountryBasedSpecific;
                }
                else if (uiConnectParameters.Query.CityId.HasValue)
                {
                    return ConnectionType.TechnologyTriggeredCityBased;
                }
                else if (uiConnectParameters.Query.CountryId.HasValue)
                {
                    return ConnectionType.TechnologyTriggeredCountryBased;
                }
                else
                {
                    return ConnectionType.TechnologyTriggeredRecommendedBased;
                }
            }

            if (uiConnectParameters.DirectServerToConnect != null)
            {
                return ConnectionType.CountryBasedSpecific;
            }
            else if (uiConnectParameters.Query.CityId.HasValue)
            {
                return ConnectionType.CityBased;
            }
            else if (uiConnectParameters.Query.CountryId.HasValue)
            {
                return ConnectionType.CountryBased;
            }

            return ConnectionType.QuickConnect;
        }

        /// <summary>
        /// Called from Connect after the type was resolved, so the type is set there. Group and
        /// type are stored by two separate Save calls.
        /// </summary>
        private void PersistConnectionIntent(UiConnectParameters uiConnectParameters)
        {
            if (uiConnectParameters.ConnectionType.HasValue)
            {
                _settingsManager.Save(s => s.ConnectionType = uiConnectParameters.ConnectionType.Value);
            }

            _settingsManager.Save(s => s.ConnectionIntentGroup = uiConnectParameters.Query.ServerGroup);
        }

        /// <summary>
        /// The token is cancelled before anything else, so an in-flight Connect stops before the
        /// disconnect runs; DisconnectAttempt is published without awaiting.
        /// </summary>
        public async Task Disconnect()
        {
            _loggerQueue.Enqueue($"Executing connect using Disconnect UiVpnConnection");
            try
            {
                _cancellationTokenSource.Cancel();
                _eventFacade.PublishOnUIThreadAsync(new DisconnectAttempt()).SafeIgnore();
                await _vpnConnection.Disconnect();
            }
            catch (LorbeRelCoreException ex)
            {
                _eventFacade.PublishOnUIThreadAsync(new ConnectionErrorMessage(ex.Message, VpnErrorType.Unhandled, false)).SafeIgnore();
            }
            finally
            {
                VerifyTokenCancellation();
            }
        }

        /// <summary>
        /// Rebuilds connect parameters from a stored intent. The protocol and server group come
        /// from settings, while the type prefers the latest parameters over the argument. The
        /// switch itself still branches on the argument. Types not listed, such as QuickConnect,
        /// add no country or city to the query.
        /// </summary>
        [Obsolete("WVPN-4946. Simplify reconnect logic.")]
        public async Task ConnectByIntent(ConnectionType connectionType, ServerDescription currentServer, string triggeredByAnalyticsKey)
        {
            _loggerQueue.Enqueue($"Executing connect using ConnectByIntent UiVpnConnection");

            var queryBuilder = new VpnServerQueryBuilder();
            queryBuilder.OfVpnProtocol(_settingsManager.Get().VpnProtocol);
            var uiConnectParameters = new UiConnectParameters
            {
                ConnectionType = _latestConnectionParameters?.ConnectionType ?? connectionType,
            };

            switch (connectionType)
            {
                case ConnectionType.TechnologyTriggeredCountryBased:
                {
                    // Location helpers prefer the latest query's values over the current server's
                    // metadata; with a latest CountryId of 3 and server country 7, country 3 is
                    // used.
                    queryBuilder.InCountry(GetLastCountry(currentServer));
                    break;
                }
                case ConnectionType.TechnologyTriggeredCityBased:
                {
                    queryBuilder.InCountry(GetLastCountry(currentServer));
                    queryBuilder.InCity(GetLastCity(currentServer));
                    break;
                }
                case ConnectionType.CountryBased:
                {
                    queryBuilder.InCountry(GetLastCountry(currentServer));
                    break;
                }
                case ConnectionType.CityBased:
                {
                    queryBuilder.InCountry(GetLastCountry(currentServer));
                    queryBuilder.InCity(GetLastCity(currentServer));
                    break;
                }
                case ConnectionType.CountryBasedSpecific:
                case ConnectionType.TechnologyTriggeredCountryBasedSpecific:
                {
                    ServerDescription server = null;
                    // An Id of 0 is treated as no usable server, so the lookup is skipped.
                    if (currentServer.ServerConnectRelatedInfo.Id != 0)
                    {
                        server = await _serverPicker.GetServerById(currentServer.ServerConnectRelatedInfo.Id);
                    }

                    if (server == null)
                    {
                        // If the current server cannot be resolved, the direct server from the
                        // latest parameters is tried next.
                        if (_latestConnectionParameters?.DirectServerToConnect != null)
                        {
                            server = await _serverPicker.GetServerById(_latestConnectionParameters.DirectServerToConnect.ServerConnectRelatedInfo.Id);
                        }
                    }

                    if (server != null)
                    {
                        uiConnectParameters.DirectServerToConnect = server;
                    }
                    else
                    {
                        // With no server found, the connect degrades to a quick connect with no
                        // country or city set.
                        uiConnectParameters.ConnectionType = ConnectionType.QuickConnect;
                    }

                    break;
                }
            }

            // Marked as coming from a pause only when the key equals the literal passed by Pause's
            // resume callback.
            uiConnectParameters.AnalyticsData = new ConnectAnalyticsData
            {
                ConnectionFromPause = triggeredByAnalyticsKey == "791nwic138",
            };
            uiConnectParameters.Query = queryBuilder
                .OfServerGroup(_settingsManager.Get().ConnectionIntentGroup)
                .Build();
            // Goes through the full Connect path, so compatibility checks run again and the
            // explicit type set here is kept.
            await Connect(uiConnectParameters);
        }

        private int GetLastCity(ServerDescription currentServer)
        {
            // Falls back to the server metadata when there are no latest parameters or when their
            // CityId is null.
            return _latestConnectionParameters?.Query.CityId ?? currentServer.MetaData.CityId;
        }

        private int GetLastCountry(ServerDescription currentServer)
        {
            // Same rule as GetLastCity, for the country.
            return _latestConnectionParameters?.Query.CountryId ?? currentServer.MetaData.CountryId;
        }

        /// <summary>
        /// Does nothing while a connection is active; this is also the path for deep-link requests.
        /// </summary>
        public async Task QuickConnectAsync(string calledFrom)
        {
            if (IsActive())
            {
                return;
            }

            // Group, country and city are left at default, so ResolveUiConnectionType keeps the
            // explicit QuickConnect type. The protocol from settings may still be replaced inside
            // Connect.
            await Connect(new UiConnectParameters
            {
                Query = new VpnServerQuery(
                    _settingsManager.Get().VpnProtocol,
                    default,
                    default,
                    default),
                ConnectionType = ConnectionType.QuickConnect,
                AnalyticsData = new ConnectAnalyticsData
                {
                    Origin = calledFrom == "tray"
                        ? ConnectOrigin.Tray
                        : ConnectOrigin.QuickConnect,
                    CustomAnalyticName = calledFrom
                }
            });
        }

        public bool IsActive()
        {
            return _vpnConnection.IsActive();
        }

        /// <summary>
        /// Any earlier timer is aborted first, so only one resume is ever pending.
        /// </summary>
        public async Task Pause(TimeSpan duration, bool reconnectPause = false)
        {
            _loggerQueue.Enqueue($"Executing connect using Pause UiVpnConnection");
            _resumeTask?.Abort();
            _resumeTask = new DispatcherTimerDelayedTask(duration);
            // Type and server are read before Disconnect runs, because disconnecting changes the
            // reported status and description.
            _pausedConnectionType = _settingsManager.Get().ConnectionType;
            var currentServer = _vpnConnection.Status.Description;
            // When the timer fires it always announces that the snooze ended. Only for a
            // non-reconnect pause does it set the after-snooze flag and _wasSnoozed, and it
            // reconnects by intent only when the resolver reports the network as not
            // auto-connectable.
            _resumeTask.Delay(async _ =>
            {
                _eventFacade.Publish(new SnoozeStateChanged(false, reconnectPause)).SafeIgnore();
                if (!reconnectPause)
                {
                    _settingsManager.Save(s => s.ConnectAfterSnoozeFlag = true);
                    _wasSnoozed = true;
                    if (!await _autoConnectResolver.IsNetworkAutoConnectable())
                    {
                        await ConnectByIntent(_pausedConnectionType, currentServer, "791nwic138");
                    }
                }
            }, default);
            // The timer is scheduled before disconnecting; Disconnect also cancels any connect in
            // progress, and the snooze-started and pause notifications follow it.
            await Disconnect();
            _eventFacade.Publish(new SnoozeStateChanged(true, reconnectPause)).SafeIgnore();
            _eventFacade.PublishOnUIThreadAsync(new PauseConnection(duration, reconnectPause)).SafeIgnore();
        }

        public void Resume()
        {
            // Fires the resume callback immediately instead of waiting for the timer; with no
            // pause ever started, nothing happens.
            _resumeTask?.Execute(EventArgs.Empty);
        }

        public bool Snoozing()
        {
            // False both before any pause and once the timer has stopped running.
            return _resumeTask?.Running() ?? false;
        }

        public void AbortPause(bool raiseStateChange = true)
        {
            // The early return keeps the pause-ended notifications from being published when no
            // pause is running.
            if (!Snoozing())
            {
                return;
            }

            _resumeTask?.Abort();
            _eventFacade.Publish(new PauseTimerStopRequested()).SafeIgnore();
            _eventFacade.Publish(new SnoozeStateChanged(false, false)).SafeIgnore();
            _eventFacade.PublishOnUIThreadAsync(new PauseAborted()).SafeIgnore();
            // Handle passes false because it publishes its own state right after; otherwise a
            // Disconnected state with no parameters is announced.
            if (raiseStateChange)
            {
                var notification = new UiConnectionStateChanged(
                    new UiConnectionState(VpnState.Disconnected, null, null));
                RaiseStateChanged(notification);
            }
        }

        private void RaiseStateChanged(UiConnectionStateChanged notification)
        {
            // The same notification goes to in-process handlers and to the UI thread, so both
            // views of the state stay in step (the facade's Publish reaches both).
            _eventFacade.Publish(notification).SafeIgnore();
        }

        public Task Handle(VpnConnectionStatusChanged notification, CancellationToken token)
        {
            // A connection that comes up while paused ends the pause quietly, and the real state
            // published below replaces any Disconnected state.
            if (notification.State == VpnState.Connected || notification.State == VpnState.Reconnecting)
            {
                AbortPause(false);
            }

            // Every status change is republished with the latest connect parameters attached.
            var uiNotification = new UiConnectionStateChanged(
                new UiConnectionState(notification.State, notification.ServerDescription, _latestConnectionParameters));
            RaiseStateChanged(uiNotification);

            return Task.CompletedTask;
        }

        private void VerifyTokenCancellation()
        {
            // Only a cancelled source is disposed; a new source is created in every case.
            if (_cancellationTokenSource.IsCancellationRequested)
            {
                _cancellationTokenSource.Dispose();
            }

            _cancellationTokenSource = new CancellationTokenSource();
        }

        public async Task Handle(ConnectRequested message, CancellationToken cancellationToken)
        {
            // Deep-link connect requests use the quick connect path and are ignored while a
            // connection is active.
            await QuickConnectAsync("quick_connect_deeplink");
        }
    }
}
