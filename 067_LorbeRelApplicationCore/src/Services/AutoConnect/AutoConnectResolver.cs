/*
 * Decides from the saved auto-connect types and the current network whether auto-connect applies.
 * IsNetworkAutoConnectable matches the network kind against the selected types. The two public
 * decisions then split that result on whether the current Wi-Fi is marked trusted: not trusted
 * means connect, trusted means untrust.
 */
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.CurrentNetwork;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.Wifi;
using System.Linq;

namespace LorbeRel.Application.Core.Services.AutoConnect
{
    public class AutoConnectResolver : IAutoConnectResolver
    {
        private readonly IAutoConnectPersistedSettings _autoConnectPersistedSettings;
        private readonly ICurrentNetwork _currentNetwork;

        public AutoConnectResolver(
            IAutoConnectPersistedSettings autoConnectPersistedSettings,
            ICurrentNetwork currentNetwork)
        {
            _autoConnectPersistedSettings = autoConnectPersistedSettings;
            _currentNetwork = currentNetwork;
        }

        public bool ShouldAutoConnect()
        {
            return IsNetworkAutoConnectable() && !_currentNetwork.IsWifiTrusted();
        }

        public bool ShouldUntrustWifi()
        {
            return IsNetworkAutoConnectable() && _currentNetwork.IsWifiTrusted();
        }

        /// <summary>
        /// Checks run in order and the first match wins. An empty selection matches nothing and
        /// returns false.
        /// </summary>
        public bool IsNetworkAutoConnectable()
        {
            var autoConnectTypes = _autoConnectPersistedSettings.SelectedAutoConnectTypes();

            // Never overrides every other selection: [Never, CableConnection] on Ethernet still
            // gives false.
            if (autoConnectTypes.Contains(AutoConnectType.Never))
            {
                return false;
            }

            if (_currentNetwork.IsConnectedToEthernet && autoConnectTypes.Contains(AutoConnectType.CableConnection))
            {
                return true;
            }

            if (_currentNetwork.IsConnectedToCellular && autoConnectTypes.Contains(AutoConnectType.CellularConnection))
            {
                return true;
            }

            // LandLineWifi matches both secured and unsecured Wi-Fi, while MobileWifi below
            // matches only unsecured. Any other Wi-Fi security status falls through to false, for
            // example MobileWifi alone on a secured network.
            if (autoConnectTypes.Contains(AutoConnectType.LandLineWifi) &&
                (_currentNetwork.WifiSecurityStatus == WifiSecurityStatus.Secured ||
                 _currentNetwork.WifiSecurityStatus == WifiSecurityStatus.Unsecured))
            {
                return true;
            }

            return autoConnectTypes.Contains(AutoConnectType.MobileWifi) &&
                   _currentNetwork.WifiSecurityStatus == WifiSecurityStatus.Unsecured;
        }
    }
}
