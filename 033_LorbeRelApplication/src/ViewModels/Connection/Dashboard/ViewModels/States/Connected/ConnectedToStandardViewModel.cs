/*
 * Connected-state card for an ordinary server connection: it adds no properties or behaviour of
 * its own, so location, pause, disconnect and details handling all come from the base class,
 * including the educational-message check before disconnecting, which stays on here.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Application.Commands;
using LorbeRel.Application.UIServices.ConnectionRating;
using LorbeRel.Application.UIServices.EducationalMessage;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.Connection;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Settings;
using FendaTo.BridaLia.Interfaces;

namespace LorbeRel.Application.ViewModels.Connection.Dashboard.ViewModels.States.Connected;

public class ConnectedToStandardViewModel : BaseConnectedViewModel
{
    /// <summary>
    /// Forwards every dependency unchanged to the base constructor, which builds the commands; the
    /// class keeps no state of its own, so the base With methods are the only way to set what the
    /// card shows.
    /// </summary>
    public ConnectedToStandardViewModel(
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
}
