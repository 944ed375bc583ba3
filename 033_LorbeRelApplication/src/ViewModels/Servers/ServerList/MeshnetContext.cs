/*
 * Backs the meshnet prompts in the server list. It holds the current meshnet state for binding,
 * kept current by MeshnetStateEvent messages arriving at Handle, and it offers commands to turn
 * meshnet on and to learn more. Turning meshnet on first checks whether meshnet is deprecated. If
 * it is, the command only navigates to the meshnet page. Otherwise it records analytics, logs the
 * user journey and starts meshnet.
 */
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.Infrastructure.Logging;
using BrareVan.LorbeRel.Meshnet.Contracts.Messages;
using LorbeRel.Core.Meshnet;
using LorbeRel.Core.Models.Meshnet.Contracts;
using BrareVan.LorbeRel.ThreatProtection.Abstractions;
using LorbeRel.Application.Commands;
using LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;
using LorbeRel.Core.Models.Analytics;
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using LorbeRel.Application.Extensions;
using LorbeRel.Application.ViewModels.Meshnet.Models;
using LorbeRel.Application.UIServices.Navigation;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Models.Meshnet;

namespace LorbeRel.Application.ViewModels.Servers.ServerList;

public class MeshnetContext : PropertyChangedBase, IMeshnetContext, IEventHandler<MeshnetStateEvent>
{
    private readonly IEventFacade _eventFacade;
    private readonly IMeshnetStateController _meshnetStateController;
    private readonly ILogger<MeshnetContext> _logger;
    private readonly INavigator _navigator;
    private readonly IMeshnetAvailabilityChecker _availabilityChecker;
    private IAsyncRelayCommand _turnOnMeshnetCommand;
    private IAsyncRelayCommand _learnMoreCommand;
    private MeshnetState _state;

    public MeshnetContext(
        IEventFacade eventFacade,
        IMeshnetStateController meshnetStateController,
        ICommandFactory commandFactory,
        ILogger<MeshnetContext> logger,
        INavigator navigator,
        IMeshnetAvailabilityChecker availabilityChecker)
    {
        _eventFacade = eventFacade;
        _meshnetStateController = meshnetStateController;
        _logger = logger;
        _navigator = navigator;
        _availabilityChecker = availabilityChecker;
        // The turn-on command takes an optional connection source, which becomes the analytics
        // screen name.
        TurnOnMeshnetCommand = commandFactory.Create<ConnectionSource?>(nameof(TurnOnMeshnetCommand), TurnOnMeshnet);
        LearnMoreCommand = commandFactory.Create(nameof(LearnMoreCommand), LearnMore);
    }

    public IAsyncRelayCommand TurnOnMeshnetCommand
    {
        get => _turnOnMeshnetCommand;
        // The init accessor limits assignment to construction; the equality check skips a
        // redundant change notification.
        private init
        {
            if (Equals(_turnOnMeshnetCommand, value))
            {
                return;
            }

            _turnOnMeshnetCommand = value;
            NotifyOfPropertyChange();
        }
    }

    public IAsyncRelayCommand LearnMoreCommand
    {
        get => _learnMoreCommand;
        private init
        {
            if (Equals(_learnMoreCommand, value))
            {
                return;
            }

            _learnMoreCommand = value;
            NotifyOfPropertyChange();
        }
    }

    public MeshnetState State
    {
        get => _state;
        set
        {
            // Unchanged states are ignored, so bindings are not refreshed by repeated events that
            // carry the same value.
            if (_state == value)
            {
                return;
            }

            _state = value;
            NotifyOfPropertyChange();
        }
    }

    public Task Handle(MeshnetStateEvent message, CancellationToken cancellationToken)
    {
        // Completes synchronously after copying the event's state.
        State = message.State;
        return Task.CompletedTask;
    }

    private async Task TurnOnMeshnet(ConnectionSource? source, CancellationToken cancellationToken)
    {
        var analyticScreen = source.ConnectionSourceToString();

        // A deprecated meshnet is never started; the user goes to the meshnet page, and no
        // analytics or log entry is produced.
        if (await _availabilityChecker.IsMeshnetDeprecated())
        {
            await _navigator.NavigateToMeshnet(cancellationToken);
            return;
        }

        // Analytics are published without awaiting, so starting meshnet does not wait on event
        // delivery.
        _eventFacade.PublishAndForget(
            new AnalyticsEvent(
                global::LorbeRel.Core.Enums.UIAnalyticItemType.Button,
                "meshnet_turn_on",
                analyticScreen),
            cancellationToken);

        _logger.LogUserJourneyEvent("MeshnetToggledOn");

        // Start runs after the analytics event and the log entry, so both are recorded even if
        // starting fails.
        await _meshnetStateController.Start(true, analyticScreen);
    }

    private async Task LearnMore(CancellationToken cancellationToken)
    {
        // Navigation is awaited before the link-device window request is published, so the request
        // follows the page change.
        await _navigator.NavigateToMeshnet(cancellationToken);
        await _eventFacade.PublishAsync(new ShowMeshnetLinkDeviceWindow(), cancellationToken);
    }
}
