/*
 * Tracks the Wi-Fi network the machine is connected to and keeps the user's trusted networks,
 * stored by SSID in app settings. Connect and disconnect events from the Wi-Fi monitor refresh a
 * cached current network and publish a TrustWifiChangedMessage to the UI. Trusting or untrusting
 * edits the settings list, raises TrustedWifiAdded or TrustedWifiRemoved and publishes the message
 * again. It also handles the trust and untrust clicks for the current network received as events,
 * and publishes auto-connect analytics messages.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.Network;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.TrustedWifi;
using LorbeRel.Core.Messages.AutoConnect;
using LorbeRel.Core.Messages.Connection;
using LorbeRel.Core.Models;
using LorbeRel.Core.Models.Internet;
using LorbeRel.Core.Models.Notifications.Settings;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;
using Melranex.WiFiSec;
using LorbeRel.Shared;

namespace LorbeRel.Application.Core.Services.TrustedWifi
{
    public class TrustedWifiManager : ITrustedWifiManager, IEventHandler<CurrentWifiUntrustedClicked>, IEventHandler<CurrentWifiTrustedClicked>
    {
        public event EventHandler TrustedWifiAdded;
        public event EventHandler<Wifi> TrustedWifiRemoved;
        private readonly Melranex.WiFiSec.IWiFiMonitor _wifiMonitor;
        private readonly IAppSettingsManager _appSettingsManager;
        private readonly INetworkScanner _networkScanner;
        private readonly IEventFacade _eventFacade;
        /// <summary>
        /// Holds the last network read from the monitor; GetConnectedWifiNetwork reuses it until a
        /// connect refreshes it or a disconnect clears it.
        /// </summary>
        private LorbeRel.Core.Models.Internet.Wifi _currentWifi;
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();

        public TrustedWifiManager(Melranex.WiFiSec.IWiFiMonitor wifiMonitor, 
            IAppSettingsManager appSettingsManager, 
            INetworkScanner networkScanner, 
            IEventFacade eventFacade)
        {
            _wifiMonitor = wifiMonitor;
            _appSettingsManager = appSettingsManager;
            _networkScanner = networkScanner;
            _eventFacade = eventFacade;
            _eventFacade = eventFacade;
            // The cache starts empty and is first filled by a connect event or a lookup.
            _wifiMonitor.Connected += WifiMonitorOnConnected;
            _wifiMonitor.Disconnected += WifiMonitorOnDisconnected;
        }

        private void WifiMonitorOnDisconnected(object sender, Melranex.WiFiSec.EventArgs.DisconnectedEventArgs args)
        {
            // The message is built before the cache is cleared, so its SSID comes from the cached
            // network when one is held.
            UpdateWifiStatus();
            _currentWifi = null;
        }
        
        private void WifiMonitorOnConnected(object sender, Melranex.WiFiSec.EventArgs.ConnectedEventArgs args)
        {
            // The message is likewise built before the forced refresh on the next line, so it can
            // carry the previously cached SSID.
            UpdateWifiStatus();
            _currentWifi = GetConnectedWifiNetwork(true);
        }

        private void UpdateWifiStatus()
        {
            _eventFacade.PublishOnUIThreadAsync(new TrustWifiChangedMessage(IsConnectedToWifi, GetConnectedWifiNetworkSSID()));
        }

        /// <summary>
        /// Only 802.11 interfaces whose status is Up count; the list is queried again on every
        /// access.
        /// </summary>
        private IEnumerable<NetworkInterface> WirelessAndWorkingNetworkInterfaces => NetworkInterface.GetAllNetworkInterfaces().Where(@interface => @interface.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 && @interface.OperationalStatus == OperationalStatus.Up);

        public bool IsConnectedToWifi => _networkScanner.ConnectedNetwork == CurrentNetwork.NetworkType.WiFi;

        /// <summary>
        /// Matching is by SSID string; a null settings list gives false through the == true
        /// comparison instead of throwing.
        /// </summary>
        public bool IsConnectedToTrustedWifi => IsConnectedToWifi &&
                                                 _appSettingsManager.TrustedWifiNetworks?.Contains(GetConnectedWifiNetworkSSID()) ==
                                                 true;

        /// <summary>
        /// New Wifi objects are built from the stored SSIDs on each call, so the Contains check in
        /// TrustWifi relies on how Wifi compares for equality.
        /// </summary>
        public IEnumerable<Wifi> GetTrustedWifiNetworks() =>
            _appSettingsManager.TrustedWifiNetworks.ToList().ConvertAll(ssid => new Wifi(ssid));

        /// <summary>
        /// Returns an empty string, never null, when no network is found.
        /// </summary>
        public string GetConnectedWifiNetworkSSID() => GetConnectedWifiNetwork()?.SSID ?? string.Empty;

        public Wifi GetConnectedWifiNetwork(bool isWifiUpdating = false)
        {
            // Without isWifiUpdating the cached network is returned and the system is not queried;
            // passing true forces a fresh read.
            if (!isWifiUpdating && _currentWifi != null)
            {
                return _currentWifi;
            }
            
            NetworkInterface wirelessInterface = null;

            try
            {
                wirelessInterface = WirelessAndWorkingNetworkInterfaces.FirstOrDefault();
                // The monitor is queried only when the scanner reports Wi-Fi and a working
                // wireless interface exists, using the first such interface's Id parsed as a Guid.
                // Otherwise null is returned and the cache is left as it was.
                if (IsConnectedToWifi && wirelessInterface != null)
                {
                    _currentWifi = new Wifi(_wifiMonitor.QueryInterfaceCurrentConnection(new Guid(wirelessInterface.Id)));
                    return _currentWifi;
                }
            }
            catch (Win32Exception ex)
            {
                // Only Win32Exception is caught; it is logged and null is returned. The log
                // message queries the interfaces again to report their count.
                _log.Error("Error while fetching WiFi connection data from internet interface id=" + wirelessInterface?.Id + ". " +
                           $"Wireless interfaces count={WirelessAndWorkingNetworkInterfaces?.Count()} ", ex);
            }

            return null;
        }

        public void TrustWifi(Wifi wifi)
        {
            // Published on every call, before the duplicate check, so it goes out even when the
            // network is already trusted.
            _eventFacade.Publish(new AutoConnectSettingsChanged("795alje630", string.Empty)).SafeIgnore();
            if (GetTrustedWifiNetworks().Contains(wifi))
            {
                return;
            }

            // Throws if wifi is null.
            _appSettingsManager.AddTrustedWifi(wifi.SSID);
            // The added event is raised on a thread pool thread, so handlers may run after this
            // method returns; the removed event in UntrustWifi is raised synchronously.
            Task.Run(() => TrustedWifiAdded?.Invoke(this, EventArgs.Empty));
            UpdateWifiStatus();
        }

        public void TrustCurrentWifi()
        {
            var wifi = GetConnectedWifiNetwork();
            if (wifi != null)
                TrustWifi(wifi);
        }

        public void UntrustCurrentWifi()
        {
            var wifi = GetConnectedWifiNetwork();
            if (wifi != null)
                UntrustWifi(wifi);
        }

        public void UntrustWifi(Wifi wifi)
        {
            // No membership check is made first, so the removed event fires whether or not the
            // SSID was in the list.
            _appSettingsManager.RemoveTrustedWifi(wifi.SSID);
            TrustedWifiRemoved?.Invoke(this, wifi);
            UpdateWifiStatus();
        }

        public void SendRemoveAnalytic(bool isFromList = true)
        {
            // Each case publishes a different constant label; isFromList defaults to true.
            if(isFromList)
                _eventFacade.Publish(new AutoConnectSettingsChanged("707sofn867", string.Empty)).SafeIgnore();
            else
                _eventFacade.Publish(new AutoConnectSettingsChanged("188tkcf482", string.Empty)).SafeIgnore();
        }

        /// <summary>
        /// Both handlers do their work synchronously and then await an already completed task.
        /// </summary>
        public async Task Handle(CurrentWifiUntrustedClicked notification, CancellationToken cancellationToken)
        {
            UntrustCurrentWifi();
            await Task.CompletedTask;
        }

        public async Task Handle(CurrentWifiTrustedClicked notification, CancellationToken cancellationToken)
        {
            TrustCurrentWifi();
            await Task.CompletedTask;
        }
    }
}
