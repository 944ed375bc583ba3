/*
 * Holds the server name and country code that the dashboard shows while connected to a regular
 * server, on top of the shared connected-state behaviour from BaseConnectedViewModel. Both start
 * as empty strings and are filled after construction through WithServer and WithCountry, which
 * return the same instance so the calls can be chained.
 */
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Application.UIServices.Dashboards.IpInfo;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.Connection;
using LorbeRel.Core.Models.Internet;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Application.ViewModels.Dashboard.Connection.States;

public class ConnectedToStandardViewModel : BaseConnectedViewModel
{
    public string ServerName
    {
        get;
        private set
        {
            if (string.Equals(field, value, StringComparison.Ordinal))
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange(nameof(ServerName));
        }
    } = string.Empty;

    public string CountryCode
    {
        get;
        private set
        {
            // Setting the same code again, compared ordinally, returns without a notification, so
            // repeated updates with an unchanged country do not refresh the view.
            if (string.Equals(field, value, StringComparison.Ordinal))
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange(nameof(CountryCode));
        }
    } = string.Empty;

    public ConnectedToStandardViewModel(
        IVpnConnectionPauseService vpnConnectionPauseService,
        IVpnConnectionController vpnConnectionController,
        IEventFacade eventFacade,
        IConnectionPauseTimerService connectionPauseTimerService,
        IMessagingBus messagingBus,
        IIPAndIspInfo ipAndIspInfo)
        : base(
            vpnConnectionPauseService,
            vpnConnectionController,
            eventFacade,
            connectionPauseTimerService,
            messagingBus,
            ipAndIspInfo)
    {
    }

    /// <summary>
    /// Returns this instance, allowing a chain such as WithServer(name).WithCountry(code) before
    /// the view model is shown.
    /// </summary>
    public ConnectedToStandardViewModel WithServer(string serverName)
    {
        ServerName = serverName;

        return this;
    }

    public ConnectedToStandardViewModel WithCountry(string countryCode)
    {
        CountryCode = countryCode;

        return this;
    }
}
