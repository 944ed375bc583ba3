/*
 * Keeps the server name and country code shown while a connection to a regular server is in
 * progress, reusing the cancel and state handling of BaseConnectingViewModel. Both values start
 * empty and are assigned after construction through the chaining WithServer and WithCountry
 * methods.
 */
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Connection;
using LorbeRel.Core.Models.Internet;

namespace LorbeRel.Application.ViewModels.Dashboard.Connection.States;

public class ConnectingToStandardViewModel : BaseConnectingViewModel
{
    public string ServerName
    {
        get;
        private set
        {
            // The comparison is ordinal: an identical string returns early with no PropertyChanged
            // event, while any difference, even only in letter case, is stored and announced.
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
            if (string.Equals(field, value, StringComparison.Ordinal))
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange(nameof(CountryCode));
        }
    } = string.Empty;

    public ConnectingToStandardViewModel(
        IEventFacade eventFacade,
        IVpnConnectionController vpnConnectionController)
        : base(eventFacade, vpnConnectionController)
    {
    }

    public ConnectingToStandardViewModel WithServer(string serverName)
    {
        ServerName = serverName;

        return this;
    }

    public ConnectingToStandardViewModel WithCountry(string countryCode)
    {
        CountryCode = countryCode;

        return this;
    }
}
