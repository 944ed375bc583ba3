/*
 * Holds what the dashboard shows while connected to a server from a server group: the server name,
 * the group, and the group's translated display name. Values are set after construction through
 * the chaining With methods, and change notifications let bound views update. The constructor
 * subscribes OnLanguageChanged to language changes so the group name is re-announced in the new
 * language, and that subscription lasts until Dispose removes it.
 */
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Application.Localization;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Application.UIServices.Dashboards.IpInfo;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.Connection;
using LorbeRel.Core.Models.Internet;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Application.ViewModels.Dashboard.Connection.States;

public class ConnectedToSpecialtyViewModel : BaseConnectedViewModel, IDisposable
{
    private readonly ITranslationProvider _translationProvider;

    public ServerGroup ServerGroup
    {
        get;
        private set
        {
            // Setting the same group again returns early and raises nothing. A new group also
            // raises ServerGroupName, because that property is computed from this one and has no
            // setter of its own to announce it.
            if (field == value)
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange(nameof(ServerGroupName));
            NotifyOfPropertyChange(nameof(ServerGroup));
        }
    } = ServerGroup.P2P;

    public string ServerName
    {
        get;
        private set
        {
            // The comparison is ordinal, so a change in letter case alone, such as "a" to "A",
            // counts as a new value and is announced.
            if (string.Equals(field, value, StringComparison.Ordinal))
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange(nameof(ServerName));
        }
    } = string.Empty;

    public string ServerGroupName => ServerGroup.GetTranslation();

    public ConnectedToSpecialtyViewModel(
        IVpnConnectionPauseService vpnConnectionPauseService,
        IVpnConnectionController vpnConnectionController,
        IEventFacade eventFacade,
        IConnectionPauseTimerService connectionPauseTimerService,
        IMessagingBus messagingBus,
        ITranslationProvider translationProvider,
        IIPAndIspInfo ipAndIspInfo)
        : base(
            vpnConnectionPauseService,
            vpnConnectionController,
            eventFacade,
            connectionPauseTimerService,
            messagingBus,
            ipAndIspInfo)
    {
        _translationProvider = translationProvider;
        _translationProvider.ExecuteOnLanguageChanged(OnLanguageChanged);
    }

    public ConnectedToSpecialtyViewModel WithServer(string serverName)
    {
        ServerName = serverName;

        return this;
    }

    public ConnectedToSpecialtyViewModel WithServerGroup(ServerGroup serverGroup)
    {
        ServerGroup = serverGroup;

        return this;
    }

    private void OnLanguageChanged(object args, EventArgs eventArgs)
    {
        NotifyOfPropertyChange(nameof(ServerGroupName));
    }

    public void Dispose()
    {
        // This unsubscribes the same method group that the constructor registered.
        _translationProvider.StopExecutingOnLanguageChanged(OnLanguageChanged);
    }
}
