/*
 * Combines a network scanner, a Wi-Fi observer and a trusted Wi-Fi manager into one view of the
 * current connection. The constructor re-raises the manager's trusted-Wi-Fi events and the
 * scanner's change callback as this object's own events, and each network change is logged before
 * it is passed on. The connection flags and the Wi-Fi status are read from the scanner and
 * observer on every access, and nothing is cached.
 */
using LorbeRel.Core.Interfaces.CurrentNetwork;
using LorbeRel.Core.Interfaces.Network;
using LorbeRel.Core.Interfaces.TrustedWifi;
using LorbeRel.Core.Interfaces.WiFI;
using LorbeRel.Core.Models.CurrentNetwork;
using LorbeRel.Core.Models.Internet;
using LorbeRel.Core.Models.Wifi;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;
using System;

namespace LorbeRel.Application.Core.Services.CurrentNetwork
{
    public class CurrentNetwork : ICurrentNetwork
    {
        private static readonly ILog _log = LogProvider.GetCurrentClassLogger();
        private readonly IWiFiObserver _wiFiObserver;
        private readonly ITrustedWifiManager _trustedWifiManager;
        private readonly INetworkScanner _networkScanner;

        public event EventHandler<NetworkChangedEventArgs> NetworkChanged;
        public event EventHandler TrustedWifiAdded;
        public event EventHandler<Wifi> TrustedWifiRemoved;

        public CurrentNetwork(
            IWiFiObserver wiFiObserver,
            ITrustedWifiManager trustedWifiManager,
            INetworkScanner networkScanner)
        {
            _wiFiObserver = wiFiObserver;
            _trustedWifiManager = trustedWifiManager;
            _networkScanner = networkScanner;
            // These relays pass the manager's original sender and arguments through unchanged.
            // Because the lambdas raise this instance's events, the manager keeps this instance
            // referenced while the subscriptions exist.
            _trustedWifiManager.TrustedWifiAdded += (s, e) =>
            {
                TrustedWifiAdded?.Invoke(s, e);
            };

            _trustedWifiManager.TrustedWifiRemoved += (s, e) =>
            {
                TrustedWifiRemoved?.Invoke(s, e);
            };

            // The scanner's network and state are wrapped into one NetworkChangedEventArgs, and
            // this instance is the sender.
            _networkScanner.NetworkChanged += (network, state) => InvokeNetworkChanged(this, new NetworkChangedEventArgs(network, state));
        }

        public WifiSecurityStatus WifiSecurityStatus
        {
            get
            {
                // On Ethernet, on cellular or with no connection, the status is NotApplicable
                // whatever the observer reports.
                if (!IsConnectedToWifi)
                {
                    return WifiSecurityStatus.NotApplicable;
                }

                return (_wiFiObserver.CurrentWifiProperties.IsWifiUnsecure
                    ? WifiSecurityStatus.Unsecured
                    : WifiSecurityStatus.Secured);
            }
        }

        /// <summary>
        /// ConnectedNetwork is a single value, so at most one of these three flags is true at a
        /// time.
        /// </summary>
        public bool IsConnectedToWifi => _networkScanner.ConnectedNetwork == NetworkType.Wifi;

        public bool IsConnectedToEthernet => _networkScanner.ConnectedNetwork == NetworkType.Ethernet;

        public bool IsConnectedToCellular => _networkScanner.ConnectedNetwork == NetworkType.Cellular;

        public bool IsWifiTrusted()
        {
            // Both conditions must hold. An observer trusted flag while the scanner reports
            // Ethernet gives false.
            return _wiFiObserver.CurrentWifiProperties.IsWifiTrusted && IsConnectedToWifi;
        }

        private void InvokeNetworkChanged(object sender, NetworkChangedEventArgs args)
        {
            _log.Info($"Network change detected: network: {args.NetworkType} with state: {args.NetworkState}");
            NetworkChanged?.Invoke(sender, args);
        }
    }
}
