/*
 * Shows the dashboard state for a VPN connection made automatically to a standard server, exposing
 * the server name and its country code for binding. Both values are filled through the chaining
 * WithServer and WithCountry calls, and each raises a change notice only when it actually changes.
 * Disconnect first goes through the untrusted Wi-Fi auto-connect prompt and calls the base class's
 * InitiateDisconnect only when that prompt returns false.
 */
using System.Threading.Tasks;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Application.UIServices.Dashboards.IpInfo;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.Connection;
using LorbeRel.Core.Interfaces.CurrentNetwork;
using LorbeRel.Shared;

namespace LorbeRel.Application.ViewModels.Dashboard.Connection.States;

public class AutoConnectedToStandardViewModel : BaseAutoConnectedViewModel
{
    private readonly IAutoConnectOnUntrustedWifiMessageBoxes _autoConnectOnUntrustedWifiMessageBoxes;

    private string _serverName = string.Empty;
    public string ServerName
    {
        get => _serverName;
        private set
        {
            // Equal strings, including two nulls, skip the notification, so repeated WithServer
            // calls with the same name raise PropertyChanged only once.
            if (string.Equals(_serverName, value))
            {
                return;
            }

            _serverName = value;
            NotifyOfPropertyChange(nameof(ServerName));
        }
    }

    private string _countryCode = string.Empty;
    public string CountryCode
    {
        get => _countryCode;
        private set
        {
            // This string.Equals overload is an ordinal, case-sensitive check, so "de" replacing
            // "DE" still counts as a change and raises a notification.
            if (string.Equals(_countryCode, value))
            {
                return;
            }

            _countryCode = value;
            NotifyOfPropertyChange(nameof(CountryCode));
        }
    }

    public AutoConnectedToStandardViewModel(
        IVpnConnectionPauseService vpnConnectionPauseService,
        IVpnConnectionController vpnConnectionController,
        IEventFacade eventFacade,
        IConnectionPauseTimerService connectionPauseTimerService,
        IAutoConnectOnUntrustedWifiMessageBoxes autoConnectOnUntrustedWifiMessageBoxes,
        IMessagingBus messagingBus,
        ICurrentNetwork currentNetwork,
        IIPAndIspInfo ipAndIspInfo)
        : base(
            vpnConnectionPauseService,
            vpnConnectionController,
            eventFacade,
            connectionPauseTimerService,
            messagingBus,
            currentNetwork,
            ipAndIspInfo) =>
        _autoConnectOnUntrustedWifiMessageBoxes = autoConnectOnUntrustedWifiMessageBoxes;

    public override async Task Disconnect()
    {
        // The click notification is not awaited, so the prompt below does not wait for it to
        // finish.
        NotifyOfDisconnectClick().SafeIgnore();

        // When the prompt returns true the method returns at once and the connection is left as it
        // is.
        if (await _autoConnectOnUntrustedWifiMessageBoxes.ShowDisableAutoConnectOnUntrustedMessage())
        {
            return;
        }

        await InitiateDisconnect();
    }

    /// <summary>
    /// Chaining setters return this, so setup reads as vm.WithServer(name).WithCountry(code).
    /// </summary>
    public AutoConnectedToStandardViewModel WithServer(string serverName)
    {
        ServerName = serverName;
        return this;
    }

    public AutoConnectedToStandardViewModel WithCountry(string countryCode)
    {
        CountryCode = countryCode;
        return this;
    }
}
