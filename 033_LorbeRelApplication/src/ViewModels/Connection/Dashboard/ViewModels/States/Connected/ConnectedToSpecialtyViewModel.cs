/*
 * Connected-state card for a specialty server: on top of the base behaviour it shows a server name
 * and the server group, whose translated display name is refreshed whenever the group changes.
 * Callers fill both through the public chainable methods after construction.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Application.Commands;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Application.UIServices.ConnectionRating;
using LorbeRel.Application.UIServices.EducationalMessage;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.Connection;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Settings;
using ServerGroup = LorbeRel.Core.Models.Servers.ServerGroup;
using FendaTo.BridaLia.Interfaces;

namespace LorbeRel.Application.ViewModels.Connection.Dashboard.ViewModels.States.Connected;

public class ConnectedToSpecialtyViewModel : BaseConnectedViewModel
{
    /// <summary>
    /// The group defaults to Dynamic and the name to empty until WithServerGroup and WithServer are
    /// called.
    /// </summary>
    private ServerGroup _serverGroup = ServerGroup.Dynamic;
    private string _serverName = string.Empty;

    public ConnectedToSpecialtyViewModel(
        IVpnConnectionPauseService vpnConnectionPauseService,
        IEventFacade eventFacade,
        IConnectionPauseTimerService connectionPauseTimerService,
        INavigator navigator,
        IBridaLiaUiEvents appUiEvents,
        IAppSettingsManager appSettingsManager,
        IConnectionDetailsConfigStore connectionDetailsConfigStore,
        IAutoConnectSettingManager autoConnectSettingManager,
        IMessagingBus messagingBus,
        ICommandFactory commandFactory,
        ICardLayoutStateController cardLayoutStateController,
        IConnectionRatingService connectionRatingService,
        IEducationalMessageService educationalMessageService,
        ILogger<BaseConnectedViewModel> logger)
        : base(vpnConnectionPauseService, eventFacade, connectionPauseTimerService, navigator, appUiEvents, appSettingsManager, connectionDetailsConfigStore, autoConnectSettingManager, messagingBus, commandFactory, cardLayoutStateController, connectionRatingService, educationalMessageService, logger)
    {
    }

    public ServerGroup ServerGroup
    {
        get => _serverGroup;
        private set
        {
            // An unchanged group returns early; a new one notifies ServerGroupName first, since
            // that text is derived from this value, then ServerGroup itself.
            if (_serverGroup == value)
            {
                return;
            }

            _serverGroup = value;
            NotifyOfPropertyChange(nameof(ServerGroupName));
            NotifyOfPropertyChange();
        }
    }

    public string ServerName
    {
        get => _serverName;
        private set => Set(ref _serverName, value);
    }

    /// <summary>
    /// Translated on each read through the Translate extension, so bindings get fresh text when
    /// they re-read after the notification above.
    /// </summary>
    public string ServerGroupName => ServerGroup.Translate();

    /// <summary>
    /// Both setters return this as the derived type, so WithServer(name).WithServerGroup(group)
    /// chains; the base With methods return BaseConnectedViewModel, so they have to come last in
    /// such a chain.
    /// </summary>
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
}
