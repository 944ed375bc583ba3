/*
 * Decides whether auto-connect applies from the saved auto-connect types and the live network
 * state. IsNetworkAutoConnectable is the base test. ShouldAutoConnect and ShouldUntrustWifi both
 * start from it and then split on one condition: being connected to a Wi-Fi that is marked
 * trusted. Given an auto-connectable network, exactly one of the two returns true.
 */
using LorbeRel.Core.Models.CurrentNetwork;
using LorbeRel.Application.Services.WiFi;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Models.Settings;
using System.Linq;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.CurrentNetwork;

namespace LorbeRel.Application.Services.AutoConnect;

public class AutoConnectResolver : IAutoConnectResolver
{
    private readonly IAutoConnectPersistedSettings _autoConnectPersistedSettings;
    private readonly ICurrentNetwork _currentNetwork;
    private readonly IWiFiObserver _wiFiObserver;

    public AutoConnectResolver(
        IAutoConnectPersistedSettings autoConnectPersistedSettings,
        ICurrentNetwork currentNetwork,
        IWiFiObserver wiFiObserver)
    {
        _autoConnectPersistedSettings = autoConnectPersistedSettings;
        _currentNetwork = currentNetwork;
        _wiFiObserver = wiFiObserver;
    }

    public async Task<bool> ShouldAutoConnect()
    {
        var autoConnectable = await IsNetworkAutoConnectable();
        // Auto-connect is wanted unless the device is actually on a trusted Wi-Fi. For example, a
        // trusted Wi-Fi profile while only Ethernet is connected still yields true.
        return autoConnectable &&
               (!_wiFiObserver.CurrentWifiProperties.IsWifiTrusted || !_currentNetwork.IsConnectedToWifi);
    }

    public async Task<bool> ShouldUntrustWifi()
    {
        var autoConnectable = await IsNetworkAutoConnectable();
        return autoConnectable &&
               _wiFiObserver.CurrentWifiProperties.IsWifiTrusted &&
               _currentNetwork.IsConnectedToWifi;
    }

    public async Task<bool> IsNetworkAutoConnectable()
    {
        AutoConnectType[] autoConnectTypes = await _autoConnectPersistedSettings.GetSelectedAutoConnectTypes();

        // Off vetoes everything, even if other types are stored alongside it. Each connection kind
        // is paired with one type: Ethernet with AppearOnUntrustedNetwork, cellular with
        // OnlyWhenUsingMobileNetwork, and Wi-Fi with TrustedNetwork. For example, [TrustedNetwork]
        // while on Ethernet only yields false.
        if (!autoConnectTypes.Contains(AutoConnectType.Off) &&
            ((_currentNetwork.IsConnectedToEthernet &&
              autoConnectTypes.Contains(AutoConnectType.AppearOnUntrustedNetwork)) ||
             (_currentNetwork.IsConnectedToCellular &&
              autoConnectTypes.Contains(AutoConnectType.OnlyWhenUsingMobileNetwork)) ||
             (_currentNetwork.IsConnectedToWifi &&
              autoConnectTypes.Contains(AutoConnectType.TrustedNetwork))))
        {
            return true;
        }

        return false;
    }
}
