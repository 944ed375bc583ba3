/*
 * Keeps a CurrentWifiProperties snapshot pairing whether the current network is reported unsecure
 * with whether it is a trusted one. The snapshot starts as (false, false) and is first filled when
 * the startup hook runs. After that, a connect event from the Wi-Fi monitor re-evaluates security
 * before reading the flags again, while adding or removing a trusted network only reads both flags
 * again.
 */
using System.Threading.Tasks;
using Melranex.WiFiSec;
using Melranex.WiFiSec.EventArgs;
using LorbeRel.Core.Interfaces.Startup;
using LorbeRel.Core.Interfaces.TrustedWifi;
using LorbeRel.Core.Interfaces.WiFI;
using LorbeRel.Core.Interfaces.WifiSec;

namespace LorbeRel.Application.Core.Services.WiFi;

public class WiFiObserver : IWiFiObserver, IBeforeStartup
{
    private readonly ITrustedWifiManager _trustedWifiManager;
    private readonly IWifiSecManager _wifiSecManager;

    public CurrentWifiProperties CurrentWifiProperties { get; private set; } = new(false, false);

    public WiFiObserver(ITrustedWifiManager trustedWifiManager, IWiFiMonitor wiFiMonitor, IWifiSecManager wifiSecManager)
    {
        _trustedWifiManager = trustedWifiManager;
        _wifiSecManager = wifiSecManager;

        wiFiMonitor.Connected += WiFiMonitorOnConnected;
        _trustedWifiManager.TrustedWifiAdded += (_, _) => OnTrustedWifiChanged();
        _trustedWifiManager.TrustedWifiRemoved += (_, _) => OnTrustedWifiChanged();
    }

    public async Task OnBeforeStartup()
    {
        WifiPropertiesCheck();
        await Task.CompletedTask;
    }

    private void WifiPropertiesCheck()
    {
        // Evaluation runs before IsWifiUnsecure is read, so the new snapshot reflects the network
        // that was just checked.
        _wifiSecManager.EvaluateWifiSecurity();
        CurrentWifiProperties = new CurrentWifiProperties(_wifiSecManager.IsWifiUnsecure, _trustedWifiManager.IsConnectedToTrustedWifi);
    }

    private void WiFiMonitorOnConnected(object sender, ConnectedEventArgs args)
    {
        WifiPropertiesCheck();
    }

    private void OnTrustedWifiChanged()
    {
        // Security is not re-evaluated here; only the two stored flags are read again.
        CurrentWifiProperties = new CurrentWifiProperties(_wifiSecManager.IsWifiUnsecure, _trustedWifiManager.IsConnectedToTrustedWifi);
    }
}
