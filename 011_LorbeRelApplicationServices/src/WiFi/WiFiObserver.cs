/*
 * Keeps a CurrentWifiProperties snapshot up to date and publishes CurrentWifiPropertiesChanged
 * after each replacement. When Wi-Fi connects, it first re-evaluates security through the Wi-Fi
 * security manager and then checks trust. When a trusted network is added or removed, or Wi-Fi
 * capability access changes while on Wi-Fi, only trust is re-checked, and the last security status
 * is reused.
 */
using LorbeRel.Application.Services.TrustedWifi;
using LorbeRel.Core.Enums;
using Melranex.WiFiSec;
using Melranex.WiFiSec.EventArgs;
using LorbeRel.Core.Models.Wifi;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Models.CurrentNetwork;
using LorbeRel.Core.Messages.AutoConnect;
using LorbeRel.Core.Interfaces.CurrentNetwork;
using LorbeRel.Core.Interfaces.Network;
using LorbeRel.Infrastructure.AppCapabilities;
using LorbeRel.Core.Enums;

namespace LorbeRel.Application.Services.WiFi;

public class WiFiObserver : IWiFiObserver, IEventHandler<WiFiCapabilitiesAccessChanged>
{
    private readonly ITrustedWifiManager _trustedWifiManager;
    private readonly IWifiSecManager _wifiSecManager;
    private readonly IEventFacade _eventFacade;
    private readonly ICurrentNetwork _currentNetwork;

    /// <summary>
    /// Until the first update, the network is reported as Unknown and untrusted.
    /// </summary>
    public CurrentWifiProperties CurrentWifiProperties { get; private set; } =
        new CurrentWifiProperties(WiFiEvaluation.Unknown, false);

    public WiFiObserver(
        ITrustedWifiManager trustedWifiManager,
        IWifiSecManager wifiSecManager,
        INetworkScanner networkScanner,
        IEventFacade eventFacade,
        ICurrentNetwork currentNetwork)
    {
        _trustedWifiManager = trustedWifiManager;
        _wifiSecManager = wifiSecManager;
        _eventFacade = eventFacade;
        _currentNetwork = currentNetwork;

        // The lambdas drop the task returned by UpdateCurrentWifiProperties, so the event raiser
        // does not wait for the update.
        _trustedWifiManager.TrustedWifiAdded += (s, e) => UpdateCurrentWifiProperties();
        _trustedWifiManager.TrustedWifiRemoved += (s, e) => UpdateCurrentWifiProperties();
        networkScanner.WifiConnected += NotifyWifiConnected;
    }

    private async void NotifyWifiConnected(object sender, EventArgs e)
    {
        // The evaluation is waited on before reading WifiSecurityStatus below. Without the wait,
        // the snapshot could hold the previous network's status.
        _wifiSecManager.EvaluateWifiSecurity(NetworkType.Wifi, NetworkState.Connected).Wait();
        var isTrustedWifi = await _trustedWifiManager.IsConnectedToTrustedWifi().ConfigureAwait(false);
        CurrentWifiProperties = new CurrentWifiProperties(_wifiSecManager.WifiSecurityStatus, isTrustedWifi);
        _eventFacade.PublishAndForget(new CurrentWifiPropertiesChanged());
    }

    private async Task UpdateCurrentWifiProperties()
    {
        // Security is not re-evaluated here. The status from the last EvaluateWifiSecurity call is
        // combined with a fresh trust check.
        var wifiSecurityStatus = _wifiSecManager.WifiSecurityStatus;
        var isTrustedWifi = await _trustedWifiManager.IsConnectedToTrustedWifi();
        CurrentWifiProperties = new CurrentWifiProperties(wifiSecurityStatus, isTrustedWifi);
        _eventFacade.PublishAndForget(new CurrentWifiPropertiesChanged());
    }

    public Task Handle(WiFiCapabilitiesAccessChanged notification, CancellationToken cancellationToken)
    {
        // When not on Wi-Fi, the snapshot is left unchanged and nothing is published.
        if (!_currentNetwork.IsConnectedToWifi)
        {
            return Task.CompletedTask;
        }

        return UpdateCurrentWifiProperties();
    }
}
