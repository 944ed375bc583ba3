/*
 * Keeps the list of trusted Wi-Fi SSIDs in the connection preferences and reports whether the
 * device is on one of them. Network change events from the scanner refresh a cached current
 * network, _currentWifi, which most reads return instead of querying the wireless interface again.
 * Trust and untrust changes come from calls or UI click events. They rewrite the stored list under
 * an async lock, then raise a .NET event and publish a TrustWifiChanged status with the connection
 * flag and the current SSID. Wi-Fi capability access gates each interface lookup: without Allowed,
 * no SSID is read from the interface.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using Liberation.OS.Devices.Interfaces;
using BrareVan.LorbeRel.Common.Extensions;
using LorbeRel.Core.Messages.AutoConnect;
using LorbeRel.Core.Messages.TrustedWifi;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Shared;
using LorbeRel.Core.Concurrency;
using LorbeRel.Core.Interfaces.CurrentNetwork;
using LorbeRel.Core.Interfaces.Network;
using LorbeRel.Core.Models.CurrentNetwork;
using LorbeRel.Infrastructure.AppCapabilities;
using WiFiCapabilityAccessStatus = Windows.Security.Authorization.AppCapabilityAccess.AppCapabilityAccessStatus;
using LorbeRel.Infrastructure.WifiScanner;

namespace LorbeRel.Application.Services.TrustedWifi
{
    public class TrustedWifiManager :
        ITrustedWifiManager,
        IEventHandler<CurrentWifiUntrustedClicked>,
        IEventHandler<CurrentWifiTrustedClicked>,
        IEventHandler<WiFiCapabilitiesAccessChanged>
    {
        private readonly IConnectionConfigFacade _connectionPreferences;
        private readonly INetworkInterfaceRepository _networkInterfaceRepository;
        private readonly IWiFiScanner _wifiScanner;
        private readonly IWiFiCapabilityFacade _wifiCapabilityFacade;
        private readonly ICurrentNetwork _currentNetwork;
        private readonly ILogger _log;
        private readonly IEventFacade _eventFacade;
        /// <summary>
        /// Cached network; set when a lookup finds an SSID or a Wi-Fi connect arrives, and cleared
        /// after the disconnect status goes out. While it is non-null it is returned without
        /// checking access or connection.
        /// </summary>
        private Wifi? _currentWifi;

        /// <summary>
        /// Serializes the read-modify-write of the trusted list, so two concurrent trust or untrust
        /// calls cannot each read the old list and drop the other's change.
        /// </summary>
        private readonly AsyncLock _lock = new AsyncLock();

        public TrustedWifiManager(
            IConnectionConfigFacade connectionPreferences,
            INetworkInterfaceRepository networkInterfaceRepository,
            INetworkScanner networkScanner,
            IEventFacade eventFacade,
            IWiFiScanner wifiScanner,
            IWiFiCapabilityFacade wifiCapabilityFacade,
            ICurrentNetwork currentNetwork,
            ILogger<TrustedWifiManager> log)
        {
            _connectionPreferences = connectionPreferences;
            _networkInterfaceRepository = networkInterfaceRepository;
            _eventFacade = eventFacade;
            _log = log;
            _wifiScanner = wifiScanner;
            _wifiCapabilityFacade = wifiCapabilityFacade;

            _currentNetwork = currentNetwork;
            // Each scanner network change reruns NetworkChanged with its network type and state.
            networkScanner.NetworkChanged +=
                async (_, args) => await NetworkChanged(args.NetworkType, args.NetworkState);
        }

        public event EventHandler? TrustedWifiAdded;

        public event EventHandler<Wifi>? TrustedWifiRemoved;

        public async Task<bool> IsTrustedWifiAvailable() =>
            await _wifiCapabilityFacade.CheckAccess() == WiFiCapabilityAccessStatus.Allowed;

        public async Task<bool> CanInitPopupToMakeTrustedWifiAvailable() =>
            await _wifiCapabilityFacade.CheckAccess() == WiFiCapabilityAccessStatus.DeniedBySystem; // location services off: the system denies the capability

        /// <summary>
        /// The SSID is read first and may come from the cache; then the connection flag, capability
        /// access and list membership are checked in that order, stopping at the first false.
        /// </summary>
        public async Task<bool> IsConnectedToTrustedWifi()
        {
            var connectedWifiNetworkSSID = await GetConnectedWifiNetworkSSID();

            return _currentNetwork.IsConnectedToWifi &&
                   await _wifiCapabilityFacade.CheckAccess() == WiFiCapabilityAccessStatus.Allowed &&
                   (await _connectionPreferences.GetTrustedWifiNetworks())
                   .Contains(connectedWifiNetworkSSID);
        }

        private async Task NetworkChanged(NetworkType networkType, NetworkState state)
        {
            if (networkType != NetworkType.WiFi)
            {
                return;
            }

            if (state == NetworkState.Connected)
            {
                // _currentWifi is refreshed before the status is published, so the status names the
                // network just joined, not the cached previous one.
                _currentWifi = await GetConnectedWifiNetwork(isWifiUpdating: true);
                await UpdateWifiStatus();
            }
            else
            {
                // The publish runs while the cache still holds the old network, so a disconnect
                // reports the previous SSID; for example, leaving network X publishes
                // TrustWifiChanged with the current connection flag and X, and only then clears
                // the cache.
                await UpdateWifiStatus();
                _currentWifi = null;
            }
        }

        private async Task UpdateWifiStatus()
        {
            // Only the SSID lookup is awaited; the publish itself is detached, so callers resume
            // before subscribers have handled the status.
            _ = _eventFacade.PublishAsync(
                new TrustWifiChanged(
                    _currentNetwork.IsConnectedToWifi,
                    await GetConnectedWifiNetworkSSID()),
                CancellationToken.None).SafeIgnore(_log);
        }

        public async Task<IEnumerable<Wifi>> GetTrustedWifiNetworks() =>
            (await _connectionPreferences.GetTrustedWifiNetworks())
            .SelectToArray(ssid => new Wifi(ssid));

        /// <summary>
        /// Empty when no network is found, access is not Allowed, the SSID is blank, or the
        /// interface lookup failed.
        /// </summary>
        public async Task<string> GetConnectedWifiNetworkSSID() =>
            (await GetConnectedWifiNetwork())
            ?.SSID ?? string.Empty;

        private async Task<Wifi?> GetConnectedWifiNetwork(bool isWifiUpdating = false)
        {
            // With isWifiUpdating false, a cached network wins even if access has since been
            // revoked; NetworkChanged passes true on connect to force a fresh lookup.
            if (!isWifiUpdating && _currentWifi != null)
            {
                return _currentWifi;
            }

            if (await _wifiCapabilityFacade.CheckAccess() != WiFiCapabilityAccessStatus.Allowed)
            {
                return null;
            }

            NetworkInterface? wirelessInterface = null;
            NetworkInterface[] networkInterfaces = [];

            try
            {
                // Only 802.11 interfaces that are up count, and the first in repository order is
                // used when there are several.
                networkInterfaces = _networkInterfaceRepository.NetworkInterfaces.Where(@interface =>
                        @interface != null &&
                        @interface.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 &&
                        @interface.OperationalStatus == OperationalStatus.Up)
                    .ToArray();

                wirelessInterface = networkInterfaces.FirstOrDefault();

                if (_currentNetwork.IsConnectedToWifi &&
                    wirelessInterface is not null)
                {
                    // The interface Id is parsed as a GUID; a FormatException from that parse is
                    // not a Win32Exception, so it leaves this method.
                    var wifiSSID = await _wifiScanner.QueryInterfaceSsidCurrentConnection(new Guid(wirelessInterface.Id));

                    if (wifiSSID.IsNullOrWhiteSpace())
                    {
                        return null;
                    }

                    // Caching here means later reads skip the scanner until a disconnect clears
                    // the cache or a connect forces a refresh.
                    _currentWifi = new Wifi(wifiSSID);
                    return _currentWifi;
                }
            }
            catch (Win32Exception err)
            {
                // Interface query failures are logged with the interface Id and the wireless
                // interface count, then fall through to null.
                _log.LogError(
                    err,
                    "Error while fetching WiFi connection data from internet interface id={InterfaceId}. Wireless interfaces count={InterfacesCount}",
                    wirelessInterface?.Id,
                    networkInterfaces?.Length);
            }

            return null;
        }

        /// <summary>
        /// The SSID is appended to whatever was stored; the event and the status publish run after
        /// the lock is released, so handlers never run while the lock is held.
        /// </summary>
        public async Task TrustWifi(Wifi wifi)
        {
            using (await _lock.LockAsync(CancellationToken.None))
            {
                var previousPreferences = await _connectionPreferences.GetTrustedWifiNetworks();

                await _connectionPreferences.SetTrustedWifiNetworks(
                    previousPreferences
                        .ConcatItem(wifi.SSID)
                        .ToArray());
            }

            TrustedWifiAdded?.Invoke(this, EventArgs.Empty);

            await UpdateWifiStatus();
        }

        /// <summary>
        /// Removes every stored entry equal to the SSID, compared ordinally by string equality.
        /// </summary>
        public async Task UntrustWifi(Wifi wifi)
        {
            using (await _lock.LockAsync(CancellationToken.None))
            {
                var previousPreferences = await _connectionPreferences.GetTrustedWifiNetworks();

                await _connectionPreferences.SetTrustedWifiNetworks(
                    previousPreferences
                        .Where(it => it != wifi.SSID)
                        .ToArray());
            }

            TrustedWifiRemoved?.Invoke(this, wifi);

            await UpdateWifiStatus();
        }

        /// <summary>
        /// Does nothing when no current network can be resolved, so a click without Wi-Fi changes
        /// no preference.
        /// </summary>
        private async Task TrustCurrentWifi()
        {
            if (await GetConnectedWifiNetwork() is { } wifi)
            {
                await TrustWifi(wifi);
            }
        }

        private async Task UntrustCurrentWifi()
        {
            if (await GetConnectedWifiNetwork() is { } wifi)
            {
                await UntrustWifi(wifi);
            }
        }

        public async Task Handle(CurrentWifiUntrustedClicked notification, CancellationToken cancellationToken) =>
            await UntrustCurrentWifi();

        public async Task Handle(CurrentWifiTrustedClicked notification, CancellationToken cancellationToken) =>
            await TrustCurrentWifi();

        /// <summary>
        /// Availability is announced without waiting, then the status is republished; with a cached
        /// network, the republished SSID stays the cached one even if access was just revoked.
        /// </summary>
        public async Task Handle(WiFiCapabilitiesAccessChanged _, CancellationToken cancellationToken)
        {
            _eventFacade.PublishAndForget(new TrustedWifiAvailabilityChanged(), cancellationToken);
            await UpdateWifiStatus();
        }
    }

    /// <summary>
    /// Two Wifi values are equal when their SSIDs match by ordinal string comparison.
    /// </summary>
    public class Wifi
    {
        public Wifi(string ssid)
        {
            SSID = ssid;
        }

        public string SSID { get; }

        public override bool Equals(object? obj) =>
            obj is Wifi other && other.SSID == SSID;
    }
}
