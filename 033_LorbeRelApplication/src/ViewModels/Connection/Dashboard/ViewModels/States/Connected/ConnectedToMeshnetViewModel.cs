/*
 * Connected-state card for a Meshnet peer connection: it reuses all base commands and adds a
 * device name and operating-system type that callers set through the internal chainable methods.
 * Turning off ShowsEducationalMessage means Disconnect goes straight to the disconnect request
 * without asking the educational-message service.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.FendaTo.BridaLia.Interfaces;
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Core.Models.Meshnet.Contracts;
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
using LorbeRel.Core.Meshnet;

namespace LorbeRel.Application.ViewModels.Connection.Dashboard.ViewModels.States.Connected;

public class ConnectedToMeshnetViewModel : BaseConnectedViewModel
{
    /// <summary>
    /// Shown until WithServer supplies a name.
    /// </summary>
    private string _deviceName = "Unknown";
    private MeshnetOsType _osType;

    public ConnectedToMeshnetViewModel(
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

    public string DeviceName
    {
        get => _deviceName;
        private set => Set(ref _deviceName, value);
    }

    public MeshnetOsType OsType
    {
        get => _osType;
        private set
        {
            // Returns early on an unchanged value; otherwise it also notifies OsTypeName, because
            // that property is computed from OsType and has no backing field of its own.
            if (_osType == value)
            {
                return;
            }

            _osType = value;
            NotifyOfPropertyChange(nameof(OsTypeName));
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// Uses the enum member's name as is, with no translation step.
    /// </summary>
    public string OsTypeName => OsType.ToString();

    /// <summary>
    /// Disables the base disconnect check, so a Meshnet disconnect is never held back by the
    /// educational message.
    /// </summary>
    protected override bool ShowsEducationalMessage => false;

    /// <summary>
    /// The server name fills DeviceName; this and ToOperatingSystem return the derived type, so
    /// they can be chained with each other.
    /// </summary>
    internal ConnectedToMeshnetViewModel WithServer(string serverName)
    {
        DeviceName = serverName;
        return this;
    }

    internal ConnectedToMeshnetViewModel ToOperatingSystem(MeshnetOsType osType)
    {
        OsType = osType;
        return this;
    }
}
