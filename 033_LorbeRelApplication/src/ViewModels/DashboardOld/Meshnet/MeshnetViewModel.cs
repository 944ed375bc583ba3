/*
 * Dashboard tile that switches its active child between the favorite-peers panel (feature on) and
 * the feature-list panel (feature off), using IsFeatureOn from the base class. Activation computes
 * IsMeshnetAvailable from two checker calls and picks the child. TurnOn either opens the main
 * window when the checker reports deprecation, or marks the tile busy and starts the state
 * controller. The resulting MeshnetStateChanged messages then set IsFeatureOn and IsBusy and
 * re-pick the child.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using LorbeRel.Application.ViewModels.Meshnet.Models;
using LorbeRel.Application.ViewModels.DashboardOld.Meshnet.PeerListWindow;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Messages.FileSharing;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.Dashboards.Meshnet;
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Shared;
using LorbeRel.Core.Enums;

namespace LorbeRel.Application.ViewModels.DashboardOld.Meshnet;

public class MeshnetViewModel : BaseDashboardOldFeatureViewModel, IUiEventHandler<MeshnetStateChanged>
{
    private readonly MeshnetFavoritePeersViewModel _meshnetFavoritePeersViewModel;
    private readonly FeatureListViewModel _featureListViewModel;
    private readonly IMeshnetAvailabilityChecker _availabilityChecker;
    private readonly IMeshnetStateController _meshnetStateController;
    private readonly IEventFacade _eventFacade;
    private readonly ILogger<MeshnetViewModel> _logger;
    /// <summary>
    /// Set to true by TurnOn and by a Busy state. Cleared by Enabled, Disabled and NeedsUpdate.
    /// </summary>
    private bool _isBusy = false;

    public bool IsBusy
    {
        get => _isBusy;
        set
        {
            // Writing the current value again raises no change notification.
            if (_isBusy == value)
            {
                return;
            }

            Set(ref _isBusy, value);
            NotifyOfPropertyChange(nameof(IsBusy));
        }
    }
    
    private bool _isMeshnetAvailable;
    /// <summary>
    /// The setter is private, and only OnActivateAsync writes it.
    /// </summary>
    public bool IsMeshnetAvailable
    {
        get => _isMeshnetAvailable;
        private set
        {
            if (_isMeshnetAvailable == value)
            {
                return;
            }
            _isMeshnetAvailable = value;
            NotifyOfPropertyChange(nameof(IsMeshnetAvailable));
        }
    }


    public MeshnetViewModel(
        FeatureListViewModel featureListViewModel,
        MeshnetFavoritePeersViewModel meshnetFavoritePeersViewModel,
        IMeshnetAvailabilityChecker availabilityChecker,
        IEventFacade eventFacade,
        IMeshnetStateController meshnetStateController,
        ILogger<MeshnetViewModel> logger)
    {
        _featureListViewModel = featureListViewModel;
        _meshnetFavoritePeersViewModel = meshnetFavoritePeersViewModel;
        _availabilityChecker = availabilityChecker;
        _eventFacade = eventFacade;
        _meshnetStateController = meshnetStateController;
        _logger = logger;
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // Available only when both checks pass. If ShouldMeshnetBeShown is false,
        // IsFileSharingAvailable is never called and the result stays false.
        var isMeshnetAvailable = _availabilityChecker.ShouldMeshnetBeShown();
        if (isMeshnetAvailable)
        {
            isMeshnetAvailable = _availabilityChecker.IsFileSharingAvailable();
        }

        IsMeshnetAvailable = isMeshnetAvailable;
        // The child is chosen before base activation runs, so it is already set when the conductor
        // activates.
        await UpdateThreatProtectionActiveItem();
        await base.OnActivateAsync(cancellationToken);
    }

    public async Task StartNewTransfer()
    {
        _eventFacade.PublishAsync(new DashboardsMeshnetStartNewTransferClicked()).SafeIgnore();
        _eventFacade.PublishAsync(new AnalyticsEvent(UIAnalyticItemType.Button, "meshnet_start_new_transfer", "dashboard_screen", null)).SafeIgnore();
        await _eventFacade.PublishAsync(new ShowFileSharingMainWindow());
    }
    
    public async Task TurnOn()
    {
        _eventFacade.PublishAsync(new DashboardsMeshnetTurnOnClicked()).SafeIgnore();
        
        // When deprecated, the main window opens instead. IsBusy is left untouched and the
        // controller is not started.
        if (await _availabilityChecker.IsMeshnetDeprecated())
        {
            await _eventFacade.PublishAsync(new ShowMeshnetMainWindow());
            return;
        }

        // Busy is raised before Start, and Start's completion does not clear it. Only a later
        // MeshnetStateChanged of Enabled, Disabled or NeedsUpdate resets it.
        IsBusy = true;
        _eventFacade.PublishAsync(new AnalyticsEvent(UIAnalyticItemType.Button, "meshnet_turn_on", "dashboard_screen", null)).SafeIgnore();
        await _meshnetStateController.Start();
    }

    public async Task Handle(MeshnetStateChanged message, CancellationToken cancellationToken)
    {
        _logger.LogDebug(
            "Received Meshnet state changed. New state: [{state}]. Is refreshing [{refreshing}]. Current active screen: [{activeItem}]",
            message.State,
            message.IsMeshnetBeingRefreshed,
            ActiveItem?.GetType().Name ?? "null");

        // Refresh messages are dropped only while the feature is on, so a refresh cannot switch
        // the tile off. While the feature is off, they are handled like any other state.
        if (message.IsMeshnetBeingRefreshed && IsFeatureOn)
        {
            return;
        }

        // A state outside these cases leaves both flags as they were, but the child is still
        // re-picked below.
        switch (message.State)
        {
            case MeshnetState.Enabled:
                IsFeatureOn = true;
                IsBusy = false;
                break;
            case MeshnetState.Disabled:
            case MeshnetState.NeedsUpdate:
                IsFeatureOn = false;
                IsBusy = false;
                break;
            case MeshnetState.Busy:
                IsFeatureOn = false;
                IsBusy = true;
                break;
        }

        await UpdateThreatProtectionActiveItem();
    }

    private async Task UpdateThreatProtectionActiveItem()
    {
        // For example, an Enabled message sets IsFeatureOn true, so the favorite-peers panel
        // becomes active. Disabled switches back to the feature list.
        await ActivateItemAsync(IsFeatureOn ? _meshnetFavoritePeersViewModel : _featureListViewModel);

        _logger.LogDebug("{featureFlag} is [{flagValue}]. New active item set [{activeItem}]", nameof(IsFeatureOn), IsFeatureOn, ActiveItem.GetType());
    }
}
