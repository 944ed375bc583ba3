/*
 * Shows the connected state for a specialty server group, adding the group, its translated display
 * name and the server name to the shared connected-panel behaviour. Chained With methods fill
 * these values and the server query, and each returns the same instance. The group setter raises a
 * change for both the group and its translated name, so the two stay in step.
 */
using System;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Application.Commands;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.Connection;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Application.UIServices.Dashboards.IpInfo;
using BrareVan.Communication.InProcess;

namespace LorbeRel.Application.ViewModels.Connection.States.Connected;

public class ConnectedToSpecialtyViewModel : BaseConnectedViewModel
{
    public ConnectedToSpecialtyViewModel(
        IVpnConnectionPauseService vpnConnectionPauseService,
        IOptionsMonitor<ConnectionFeatureConfig> featureConfig,
        IEventFacade eventFacade,
        IConnectionPauseTimerService connectionPauseTimerService,
        IMessagingBus messagingBus,
        IIPAndIspInfo ipAndIspInfo,
        ICommandFactory commandFactory,
        ILogger<BaseConnectedViewModel> logger)
        : base(
            vpnConnectionPauseService,
            featureConfig,
            eventFacade,
            connectionPauseTimerService,
            messagingBus,
            ipAndIspInfo,
            commandFactory,
            logger)
    {
    }

    /// <summary>
    /// Stays Unspecified until WithServerGroup is called, so ServerGroupName initially shows
    /// whatever Translate returns for Unspecified.
    /// </summary>
    private ServerGroup _serverGroup = ServerGroup.Unspecified;
    private string _serverName = string.Empty;

    /// <summary>
    /// Gets the name of the specialty server group.
    /// </summary>
    public string ServerGroupName => ServerGroup.Translate();

    /// <summary>
    /// Gets the name of the specialty server.
    /// </summary>
    public string ServerName
    {
        get => _serverName;
        private set
        {
            if (string.Equals(_serverName, value, StringComparison.Ordinal))
            {
                return;
            }

            _serverName = value;
            NotifyOfPropertyChange(nameof(ServerName));
        }
    }

    /// <summary>
    /// Gets the specialty server group icon.
    /// </summary>
    public ServerGroup ServerGroup
    {
        get => _serverGroup;
        private set
        {
            if (_serverGroup == value)
            {
                return;
            }

            _serverGroup = value;
            // ServerGroupName has no field of its own and is recomputed from ServerGroup, so its
            // notification must be raised here. Without it, the view would keep showing the old
            // translated name.
            NotifyOfPropertyChange(nameof(ServerGroupName));
            NotifyOfPropertyChange(nameof(ServerGroup));
        }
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

    public ConnectedToSpecialtyViewModel WithServerQuery(VpnServerQuery query)
    {
        // Stores the query in the base Query property, which SetAutoConnect sends with the
        // auto-connect request.
        Query = query;
        return this;
    }
}
