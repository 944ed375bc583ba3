/*
 * Re-evaluates auto-connect when the network, the auto-connect settings or the current Wi-Fi
 * properties change. It computes three flags: whether the network is auto-connectable, whether the
 * Wi-Fi is trusted, and whether the periodic auto-connect task is running. It publishes them as
 * AutoConnectChanged, then either disconnects on trusted Wi-Fi or asks the auto-connector to
 * connect. OnAfterStartup must run before network and settings changes are noticed. A user change
 * only republishes the flags, without connecting or disconnecting.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Models.CurrentNetwork;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using LorbeRel.Core.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;
using LorbeRel.Application.Services.TrustedWifi;
using LorbeRel.Application.Services.WiFi;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.AutoDisconnector;
using LorbeRel.Core.Messages.AutoConnect;
using LorbeRel.Core.Interfaces.CurrentNetwork;
using LorbeRel.Core.Interfaces.Startup;
using IAfterStartup = LorbeRel.Core.Contracts.Interfaces.Startup.IAfterStartup;

namespace LorbeRel.Application.Services.AutoConnect;

public class AutoConnectManager : IAutoConnectManager, IAfterStartup, IOnUserChange, IEventHandler<CurrentWifiPropertiesChanged>
{
    private readonly ILogger _logger;
    private readonly ICurrentNetwork _currentNetwork;
    private readonly IAutoConnectResolver _autoConnectResolver;
    private readonly IAutoConnectPersistedSettings _autoConnectPersistedSettings;
    private readonly IAutoConnector _autoConnector;
    private readonly IAutoDisconnector _autoDisconnector;
    private readonly IDispatcher _dispatcher;
    private readonly IEventFacade _eventFacade;
    private readonly ITrustedWifiManager _trustedWifiManager;
    private readonly IWiFiObserver _wiFiObserver;

    public AutoConnectManager(
        ICurrentNetwork currentNetwork,
        IAutoConnectResolver autoConnectResolver,
        IAutoConnectPersistedSettings autoConnectPersistedSettings,
        IAutoConnector autoConnector,
        IAutoDisconnector autoDisconnector,
        IDispatcher dispatcher,
        IEventFacade eventFacade,
        ITrustedWifiManager trustedWifiManager,
        IWiFiObserver wiFiObserver,
        ILogger<AutoConnectManager> logger)
    {
        _logger = logger;
        _currentNetwork = currentNetwork;
        _autoConnectResolver = autoConnectResolver;
        _autoConnectPersistedSettings = autoConnectPersistedSettings;
        _autoConnector = autoConnector;
        _autoDisconnector = autoDisconnector;
        _dispatcher = dispatcher;
        _eventFacade = eventFacade;
        _trustedWifiManager = trustedWifiManager;
        _wiFiObserver = wiFiObserver;
    }

    public Task OnAfterStartup()
    {
        // The async lambdas are fire-and-forget from the event raiser's side, which does not wait
        // for the re-evaluation to finish; each call of this method adds another pair of handlers.
        _currentNetwork.NetworkChanged += async (s, e) =>
        {
            await OnAutoConnectSettingsOrNetworkChanged();
        };

        _autoConnectPersistedSettings.AutoConnectSettingsChanged += async (s, e) =>
        {
            await OnAutoConnectSettingsOrNetworkChanged();
        };

        return Task.CompletedTask;
    }

    /// <summary>
    /// Publishes the flags only. Unlike the full re-evaluation below, the trusted flag here does
    /// not consult IsTrustedWifiAvailable.
    /// </summary>
    public async Task UpdateAutoConnectValues()
    {
        var isNetworkAutoConnectable = await _autoConnectResolver.IsNetworkAutoConnectable();
        var isWifiTrusted = _wiFiObserver.CurrentWifiProperties.IsWifiTrusted && _currentNetwork.IsConnectedToWifi;
        var isAutoConnectWorkerActive = _autoConnector.IsAutoConnectPeriodicTaskRunning();

        await InformAboutAutoConnectChange(isNetworkAutoConnectable, isWifiTrusted, isAutoConnectWorkerActive);
    }

    public async Task OnAutoConnectSettingsOrNetworkChanged()
    {
        _logger.LogInformation("OnAutoConnectSettingsOrNetworkChanged");

        var isTrustWifiAvailable = await _trustedWifiManager.IsTrustedWifiAvailable();
        // Trusted requires all three: the trusted Wi-Fi feature is available, the observer marks
        // the current Wi-Fi as trusted, and the machine is on Wi-Fi at all; missing any one yields
        // false, which leads to a connect attempt.
        var isWifiTrusted = isTrustWifiAvailable &&
                            _wiFiObserver.CurrentWifiProperties.IsWifiTrusted &&
                            _currentNetwork.IsConnectedToWifi;
        var isNetworkAutoConnectable = await _autoConnectResolver.IsNetworkAutoConnectable();
        var isAutoConnectWorkerActive = _autoConnector.IsAutoConnectPeriodicTaskRunning();

        _logger.LogInformation("Network change event, resetting auto connect. " +
                "Parameters: isNetworkAutoConnectable: {isNetworkAutoConnectable}, " +
                "isWifiTrusted: {isWifiTrusted}, " +
                "isAutoConnectWorkerActive: {isAutoConnectWorkerActive}",
                isNetworkAutoConnectable, isWifiTrusted, isAutoConnectWorkerActive);

        // The flags are published and awaited before any connect or disconnect starts.
        await InformAboutAutoConnectChange(isNetworkAutoConnectable, isWifiTrusted, isAutoConnectWorkerActive);

        await ConnectOrDisconnectDependingIfTrustedWifi(isNetworkAutoConnectable, isWifiTrusted);
    }

    private async Task InformAboutAutoConnectChange(bool isNetworkAutoConnectable, bool isWifiTrusted, bool isAutoConnectWorkerActive)
    {
        await _eventFacade.PublishAsync(new AutoConnectChanged(
                isNetworkAutoConnectable,
                isWifiTrusted,
                isAutoConnectWorkerActive));
    }

    /// <summary>
    /// Stopping the periodic connecting happens first and only when the network is not
    /// auto-connectable. The trusted or not trusted branch runs in both cases, on the thread pool,
    /// and is awaited. The connect call goes through the dispatcher with false as its argument.
    /// </summary>
    private async Task ConnectOrDisconnectDependingIfTrustedWifi(bool isNetworkAutoConnectable, bool isWifiTrusted)
    {
        if (!isNetworkAutoConnectable)
        {
            _autoConnector.StopAutoConnecting();
        }

        await Task.Run(async () =>
        {
            if (isWifiTrusted)
            {
                await _autoDisconnector.Disconnect();
            }
            else
            {
                await _dispatcher.InvokeAsync(() => _autoConnector.AutoConnectToSetTarget(false));
            }
        });
    }

    /// <summary>
    /// A user change only republishes the current flags and never triggers a connect or disconnect.
    /// </summary>
    public Task OnUserChanged(User user, CancellationToken cancellationToken) => UpdateAutoConnectValues();

    /// <summary>
    /// A Wi-Fi property change runs the full re-evaluation, including connect or disconnect.
    /// </summary>
    public async Task Handle(CurrentWifiPropertiesChanged notification, CancellationToken cancellationToken) => await OnAutoConnectSettingsOrNetworkChanged();
}
