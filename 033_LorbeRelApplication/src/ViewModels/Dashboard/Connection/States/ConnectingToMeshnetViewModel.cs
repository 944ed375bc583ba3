/*
 * Holds the server name shown while a meshnet connection is being set up, adding only that
 * property to the connecting behaviour of BaseConnectingViewModel.
 */
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Connection;
using LorbeRel.Core.Models.Internet;

namespace LorbeRel.Application.ViewModels.Dashboard.Connection.States;

public class ConnectingToMeshnetViewModel : BaseConnectingViewModel
{
    /// <summary>
    /// There is no initializer, so the value stays null until WithServer is first called, unlike
    /// the empty-string start in the sibling state view models.
    /// </summary>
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
    }

    public ConnectingToMeshnetViewModel(
        IEventFacade eventFacade,
        IVpnConnectionController vpnConnectionController)
        : base(eventFacade, vpnConnectionController)
    {
    }

    public ConnectingToMeshnetViewModel WithServer(string serverName)
    {
        ServerName = serverName;

        return this;
    }
}
