/*
 * Keeps the UI's auto-connect status current and decides whether the VPN should auto-connect, stop
 * auto-connecting or disconnect whenever the network, the trusted Wi-Fi list or the auto-connect
 * settings change. The constructor routes all four of those events into OnNetworkChanged. Each
 * pass reads two flags once: whether the network is auto-connectable and whether the current Wi-Fi
 * is trusted. It publishes them as an AutoConnectChangedMessage and then uses the same values to
 * pick an action. UpdateAutoConnectValues does only the publishing step and leaves the connection
 * alone.
 */
using System;
using System.Threading.Tasks;
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.AutoDisconnect;
using LorbeRel.Core.Interfaces.CurrentNetwork;
using LorbeRel.Core.Messages.AutoConnect;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;

namespace LorbeRel.Application.Core.Services.AutoConnect;

public class AutoConnectManager : IAutoConnectManager
{
    private static readonly ILog _logger = LogProvider.GetCurrentClassLogger();

    private readonly ICurrentNetwork _currentNetwork;
    private readonly IAutoConnectResolver _autoConnectResolver;
    private readonly IAutoConnectPersistedSettings _autoConnectPersistedSettings;
    private readonly IAutoConnector _autoConnector;
    private readonly IAutoDisconnector _autoDisconnector;
    private readonly IDispatcher _dispatcher;
    private readonly IEventFacade _eventFacade;

    public AutoConnectManager(ICurrentNetwork currentNetwork, IAutoConnectResolver autoConnectResolver, 
            IAutoConnectPersistedSettings autoConnectPersistedSettings, IAutoConnector autoConnector, 
        IAutoDisconnector autoDisconnector,  IDispatcher dispatcher, IEventFacade eventFacade)
    {
        _currentNetwork = currentNetwork;
        _autoConnectResolver = autoConnectResolver;
        _autoConnectPersistedSettings = autoConnectPersistedSettings;
        _autoConnector = autoConnector;
        _autoDisconnector = autoDisconnector;
        _dispatcher = dispatcher;
        _eventFacade = eventFacade;

        // Each of these four subscriptions runs the full OnNetworkChanged pass, so a settings
        // change can also start, stop or disconnect, not just refresh the UI.
        _currentNetwork.TrustedWifiAdded += async (_, _) => await OnNetworkChanged();
        _currentNetwork.TrustedWifiRemoved += async (_, _) => await OnNetworkChanged();
        _currentNetwork.NetworkChanged += async (_, _) => await OnNetworkChanged();
        _autoConnectPersistedSettings.AutoConnectSettingsChanged += async (_, _) => await OnNetworkChanged();
    }

    /// <summary>
    /// Updates auto-connect values without starting or stopping auto-connect.
    /// Otherwise, use OnNetworkChanged method. <see cref="OnNetworkChanged"/>
    /// </summary>
    public async Task UpdateAutoConnectValues()
    {
        var isNetworkAutoConnectable = _autoConnectResolver.IsNetworkAutoConnectable();
        var isWifiTrusted = _currentNetwork.IsWifiTrusted();

        await InformAboutAutoConnectChange(isNetworkAutoConnectable, isWifiTrusted);
    }

    /// <summary>
    /// The flags are read once and passed to both steps, so the published message and the connect
    /// decision always agree even if the underlying state changes during the awaits.
    /// </summary>
    public async Task OnNetworkChanged()
    {
        var isNetworkAutoConnectable = _autoConnectResolver.IsNetworkAutoConnectable();
        var isWifiTrusted = _currentNetwork.IsWifiTrusted();

        await InformAboutAutoConnectChange(isNetworkAutoConnectable, isWifiTrusted);
        // The UI message is awaited first, so listeners see the new flags before any connect or
        // disconnect starts.
        await ConnectOrDisconnectDependingIfTrustedWifi(isNetworkAutoConnectable, isWifiTrusted);
    }

    private async Task InformAboutAutoConnectChange(bool isNetworkAutoConnectable, bool isWifiTrusted)
    {
        await _eventFacade.PublishOnUIThreadAsync(new AutoConnectChangedMessage(
            isNetworkAutoConnectable, isWifiTrusted)); 
    }

    /// <summary>
    /// Will try to connect or disconnect the connection depending if the wifi is trusted.
    /// This method will not take care of network connection, should be checked before calling this method. 
    /// If the Wifi is Trusted will disconnect.
    /// If the network is auto-connectable and the Wifi is not trusted will start periodic auto-connect,
    /// otherwise periodic auto-connect is stopped.
    /// </summary>
    private async Task ConnectOrDisconnectDependingIfTrustedWifi(bool isNetworkAutoConnectable, bool isWifiTrusted)
    {
        // Only the auto-connectable flag is logged; the trusted flag is not written here.
        _logger.Info($@"Network change event, resetting auto connect. Parameters: isNetworkAutoConnectable: {isNetworkAutoConnectable} ");
        if (isNetworkAutoConnectable)
        {
            // In the auto-connectable case the trusted check and the start of the periodic task
            // run on a thread-pool thread, and this await finishes when that lambda finishes.
            await Task.Run(async () =>
            {
                if (isWifiTrusted)
                {
                    await _autoDisconnector.Disconnect();
                }
                else
                {
                    // The reconnect state is reset before a new periodic auto-connect run is
                    // started.
                    _autoConnector.ResetReconnect();
                    _dispatcher.Invoke(async () =>
                        await _autoConnector.StartAutoConnectPeriodicTask(_autoConnectPersistedSettings.SelectedAutoConnectTypes().Contains(AutoConnectType.Mesh)
                            ? "117vqml458"
                            : "402uxtp245", false), 
                        DispatcherPriority.Normal.GetHashCode());
                }
            });
        }
        else
        {
            // When the network is not auto-connectable, the periodic task is always stopped, and a
            // trusted Wi-Fi still forces a disconnect. For example, (false, true) stops and then
            // disconnects, while (false, false) only stops.
            _autoConnector.StopAutoConnectPeriodicTask();
            if (isWifiTrusted)
            {
                await _autoDisconnector.Disconnect();
            }
        }
    }
}
