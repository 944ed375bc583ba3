/*
 * View model for the dialog in which a user accepts or declines a Meshnet invitation for the given
 * email and token. Activation resets four permission toggles, and its own PropertyChanged handler
 * keeps local network access tied to traffic routing and to the feature flag. Accepting passes the
 * toggles to the invite service, asks for the invitation list to be refreshed, then either closes
 * on success or maps the returned error code to a translated header and body. Some error codes
 * close this dialog and open a separate expired or error modal. Declining calls the service, may
 * refresh the list, and closes.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Common.Extensions;
using LorbeRel.Application.Commands;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Application.UIServices.Navigation.Dialog;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Meshnet.Service;
using LorbeRel.Core.Meshnet;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Resources;

namespace LorbeRel.Application.ViewModels.Meshnet.InviteModals.AcceptInviteModal;

public class MeshnetAcceptInviteModalViewModel : Screen
{
    private readonly IEventFacade _eventFacade;
    private readonly ISharedFeatureConfig _sharedFeatureConfig;
    private readonly IDialogService _dialogService;
    /// <summary>
    /// Sent unchanged to both AcceptInvite and RejectInvite to identify the invitation.
    /// </summary>
    private readonly string _inviteToken;
    private readonly IMeshnetServiceInvites _meshnetServiceInvites;
    private readonly ILogger<MeshnetAcceptInviteModalViewModel> _logger;
    private readonly ICommandFactory _commandFactory;
    
    private string _invitationError = string.Empty;
    private string _errorHeader = string.Empty;
    private bool _allowIncomingConnection;
    private bool _allowTrafficRouting;
    private bool _showAllowNetworkAccess;
    private bool _allowLocalNetworkAccess;
    private bool _errorSectionVisible;
    private bool _isLoading;
    
    /// <summary>
    /// Starts unset and is assigned only on the general-error path, where it becomes the error
    /// popup's button text.
    /// </summary>
    private string _primaryButtonText;
    private bool _allowFileSharing;

    public MeshnetAcceptInviteModalViewModel(
        IEventFacade eventFacade,
        string email,
        string inviteToken,
        IMeshnetServiceInvites meshnetServiceInvites,
        ISharedFeatureConfig sharedFeatureConfig,
        IDialogService dialogService,
        ILogger<MeshnetAcceptInviteModalViewModel> logger,
        ICommandFactory commandFactory)
    {
        Email = email;
        _inviteToken = inviteToken;
        _meshnetServiceInvites = meshnetServiceInvites;
        _eventFacade = eventFacade;
        _sharedFeatureConfig = sharedFeatureConfig;
        _dialogService = dialogService;
        _logger = logger;
        _commandFactory = commandFactory;

        // Subscribes to its own notifications so the rules in OnPropertyChanged run after every
        // toggle change, including the defaults set on activation.
        PropertyChanged += OnPropertyChanged;

        // Each command only logs or reports the toggle's current value; the flags themselves are
        // changed through the bound properties.
        ToggleAllowFileSharingCommand = _commandFactory.Create("ToggleAllowFileSharingCommand", ToggleAllowFileSharing);
        ToggleAllowTrafficRoutingCommand = _commandFactory.Create("ToggleAllowTrafficRoutingCommand", ToggleAllowTrafficRouting);
        ToggleAllowLocalNetworkAccessCommand = _commandFactory.Create("ToggleAllowLocalNetworkAccessCommand", ToggleAllowLocalNetworkAccess);
        ToggleAllowIncomingConnectionCommand = _commandFactory.Create("ToggleAllowIncomingConnectionCommand", ToggleAllowIncomingConnection);
    }

    public string Email { get; }

    public bool AllowIncomingConnection
    {
        get => _allowIncomingConnection;
        set
        {
            // The equality guard in each setter stops repeat notifications, which also lets the
            // self-adjusting rules in OnPropertyChanged settle instead of looping.
            if (_allowIncomingConnection == value)
            {
                return;
            }
            _allowIncomingConnection = value;
            NotifyOfPropertyChange();
        }
    }

    public bool AllowTrafficRouting
    {
        get => _allowTrafficRouting;
        set
        {
            if (_allowTrafficRouting == value)
            {
                return;
            }
            _allowTrafficRouting = value;
            NotifyOfPropertyChange();
        }
    }

    public bool ShowAllowNetworkAccess
    {
        get => _showAllowNetworkAccess;
        set
        {
            if (_showAllowNetworkAccess == value)
            {
                return;
            }
            _showAllowNetworkAccess = value;
            NotifyOfPropertyChange();
        }
    }

    public bool AllowLocalNetworkAccess
    {
        get => _allowLocalNetworkAccess;
        set
        {
            if (_allowLocalNetworkAccess == value)
            {
                return;
            }
            _allowLocalNetworkAccess = value;
            NotifyOfPropertyChange();
        }
    }

    public string InvitationError
    {
        get => _invitationError;
        set
        {
            if (string.Equals(_invitationError, value, StringComparison.Ordinal))
            {
                return;
            }
            _invitationError = value;
            NotifyOfPropertyChange();
        }
    }

    public string ErrorHeader
    {
        get => _errorHeader;
        set
        {
            if (string.Equals(_errorHeader, value, StringComparison.Ordinal))
            {
                return;
            }
            _errorHeader = value;
            NotifyOfPropertyChange();
        }
    }

    public bool ErrorSectionVisible
    {
        get => _errorSectionVisible;
        set
        {
            if (_errorSectionVisible == value)
            {
                return;
            }
            _errorSectionVisible = value;
            NotifyOfPropertyChange();
        }
    }

    public bool IsLoading
    {
        get => _isLoading;
        set
        {
            if (_isLoading == value)
            {
                return;
            }
            _isLoading = value;
            NotifyOfPropertyChange();
        }
    }

    public string PrimaryButtonText
    {
        get => _primaryButtonText;
        set
        {
            if (string.Equals(_primaryButtonText, value, StringComparison.Ordinal))
            {
                return;
            }
            _primaryButtonText = value;
            NotifyOfPropertyChange();
        }
    }

    public bool AllowFileSharing
    {
        get => _allowFileSharing;
        set
        {
            if (_allowFileSharing == value)
            {
                return;
            }
            _allowFileSharing = value;
            NotifyOfPropertyChange();
        }
    }
    
    public IAsyncRelayCommand ToggleAllowFileSharingCommand { get; }
    public IAsyncRelayCommand ToggleAllowTrafficRoutingCommand { get; }
    public IAsyncRelayCommand ToggleAllowLocalNetworkAccessCommand { get; }
    public IAsyncRelayCommand ToggleAllowIncomingConnectionCommand { get; }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        await base.OnActivateAsync(cancellationToken);
        // Defaults are reset on every activation: incoming connections and file sharing on, local
        // network access on only when the feature is shown, traffic routing off.
        // The visibility is resolved before the defaults, so local access follows the feature
        // state on every activation.
        ShowAllowNetworkAccess = await _sharedFeatureConfig.IsLocalNetworkAccessEnabled(cancellationToken);
        AllowIncomingConnection = true;
        AllowTrafficRouting = false;
        // Because routing is already false, the routing rule in OnPropertyChanged does not fire
        // here; local access is on only when the feature is shown.
        AllowLocalNetworkAccess = ShowAllowNetworkAccess;
        AllowFileSharing = true;
        // CancellationToken.None keeps the analytics publish from being cancelled along with the
        // activation token.
        await _eventFacade.PublishAsync(new AnalyticsEvent(UIAnalyticItemType.Dialog, "join_meshnet", "", default), CancellationToken.None);
    }

    /// <summary>
    /// Picks the On or Off journey event from the property value at the moment the command runs.
    /// </summary>
    public Task ToggleAllowIncomingConnection(CancellationToken ct)
    {
        _logger.LogUserJourneyEvent(AllowIncomingConnection
            ? "InvitedDeviceAllowIncomingConnectionToggledOn"
            : "InvitedDeviceAllowIncomingConnectionToggledOff");
        return Task.CompletedTask;
    }
    
    public Task ToggleAllowTrafficRouting(CancellationToken ct)
    {
        _logger.LogUserJourneyEvent(AllowTrafficRouting
            ? "InvitedDeviceAllowTrafficRoutingToggledOn"
            : "InvitedDeviceAllowTrafficRoutingToggledOff");
        // Not awaited, so the command completes without waiting for the analytics event.
        _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.Toggle, "allow_traffic_routing", "", default), ct);
        return Task.CompletedTask;
    }
    
    public Task ToggleAllowLocalNetworkAccess(CancellationToken ct)
    {
        _logger.LogUserJourneyEvent(AllowLocalNetworkAccess
            ? "InvitedDeviceAllowLocalNetworkAccessToggledOn"
            : "InvitedDeviceAllowLocalNetworkAccessToggledOff");
        return Task.CompletedTask;
    }
    
    public Task ToggleAllowFileSharing(CancellationToken ct)
    {
        _logger.LogUserJourneyEvent(AllowFileSharing
            ? "InvitedDeviceAllowFileSharingToggledOn"
            : "InvitedDeviceAllowFileSharingToggledOff");
        return Task.CompletedTask;
    }

    public async Task AcceptInvitation()
    {
        _logger.LogUserJourneyEvent("AcceptDeviceInvitationClicked");
        // Set before the service call so the view shows progress; each handled outcome resets it.
        IsLoading = true;
        var meshnetReturnStatus = await _meshnetServiceInvites.AcceptInvite(_inviteToken, AllowIncomingConnection, AllowTrafficRouting, AllowLocalNetworkAccess, AllowFileSharing);
        // The refresh request goes out whatever the outcome, before the response can close this
        // dialog.
        await _eventFacade.PublishAsync(new RefreshMeshnetInvitationList());
        await HandleAcceptResponse(meshnetReturnStatus);
    }

    private async Task HandleAcceptResponse(MeshnetReturnStatusWithError meshnetReturnStatus)
    {
        // Only Success and Error are handled here.
        switch (meshnetReturnStatus.Status)
        {
            case MeshnetReturnStatus.Success:
                IsLoading = false;
                // Not awaited; the dialog closes without waiting for analytics.
                _eventFacade.PublishAsync(new AnalyticsEvent(UIAnalyticItemType.Toggle, "accept", "join_meshnet", default))
                    .SafeIgnore(_logger);
                await TryCloseAsync();
                break;
            case MeshnetReturnStatus.Error:
                await HandleInvitationError(meshnetReturnStatus.ErrorCode);
                break;
        }
    }

    private async Task HandleInvitationError(int errorCode)
    {
        // Each recognized code selects a pair of translation keys for the header and body; any
        // other code falls to the general message in the default branch.
        switch (errorCode)
        {
            case 101121:
                FailedToAcceptInvite(TranslationKeys.MeshSenderLoggedInAccountDoesntHaveMeshnetErrorError.GetEnumValue(),
                    TranslationKeys.MeshSenderLoggedInAccountDoesntHaveMeshnetErrorBody.GetEnumValue());
                break;
            case 101111:
                FailedToAcceptInvite(TranslationKeys.MeshJoiningInvitationHasExpiredOrRevokedError.GetEnumValue(),
                    TranslationKeys.MeshJoiningInvitationHasExpiredOrRevokedBody.GetEnumValue());
                // The texts set just above are shown in this dialog's error section, but
                // ShowExpiredPopup then closes this dialog and opens the expired-invite modal
                // instead.
                await ShowExpiredPopup();
                break;
            case 101122:
                FailedToAcceptInvite(TranslationKeys.DeviceConnectionAlreadyDeviceOwner.GetEnumValue(),
                    TranslationKeys.DeviceConnectionDeviceOwner.GetEnumValue());
                break;
            default:
                FailedToAcceptInvite(TranslationKeys.TeamLicenseErrorGeneral.GetEnumValue(), TranslationKeys.ErrorTryingAgainOrRestartingApp.GetEnumValue());
                // Must be set before ShowErrorPopup, which copies ErrorHeader, InvitationError and
                // PrimaryButtonText into the new modal.
                PrimaryButtonText = TranslationKeys.Close.GetEnumValue();
                await _eventFacade.PublishAsync(new AnalyticsEvent(UIAnalyticItemType.Dialog, "invitation_no_longer_active", "link_devices_screen", default));
                await ShowErrorPopup();
                break;
        }
        // Reached after every error branch, including those that have already closed the dialog.
        IsLoading = false;
    }

    public async Task RejectInvitation()
    {
        _logger.LogUserJourneyEvent("RejectDeviceInvitationClicked");
        // Because of ConfigureAwait(false), the code after this await is not forced back onto the
        // calling context.
        var res = await _meshnetServiceInvites.RejectInvite(_inviteToken).ConfigureAwait(false);

        // The list refresh is requested on success and also for this single error code; other
        // failures skip it.
        if (res.Status == MeshnetReturnStatus.Success || res.ErrorCode == 101107)
        {
            _eventFacade.PublishAsync(new RefreshMeshnetInvitationList()).SafeIgnore(_logger);
        }

        // The decline analytics event and the closing step run whether or not the rejection
        // succeeded.
        _eventFacade.PublishAsync(new AnalyticsEvent(UIAnalyticItemType.Toggle, "decline", "join_meshnet", default))
            .SafeIgnore(_logger);
        await TryCloseAsync();
    }

    public void CloseErrorSection()
    {
        ErrorSectionVisible = false;
        ErrorHeader = string.Empty;
        InvitationError = string.Empty;
    }

    /// <summary>
    /// Fills the in-dialog error section; CloseErrorSection hides it and clears both texts.
    /// </summary>
    private void FailedToAcceptInvite(string errorHeader, string error)
    {
        ErrorSectionVisible = true;
        ErrorHeader = errorHeader;
        InvitationError = error;
    }

    public async Task Close()
    {
        _logger.LogUserJourneyEvent("CloseDeviceInvitationClicked");
        await TryCloseAsync();
    }

    private async Task ShowErrorPopup()
    {
        // This dialog closes before the error modal opens, and the modal's result is not awaited.
        await TryCloseAsync();
        _dialogService.ShowModal(new MeshnetAcceptPopupErrorModalViewModel(ErrorHeader, InvitationError, PrimaryButtonText))
            .SafeIgnore(_logger);
    }
    
    private async Task ShowExpiredPopup()
    {
        await TryCloseAsync();
        _dialogService.ShowModal(new MeshnetExpiredInviteModalViewModel())
            .SafeIgnore(_logger);
    }

    /// <summary>
    /// Enforces that local network access can stay on only while traffic routing is on and the
    /// feature is shown.
    /// </summary>
    private void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        switch (e.PropertyName)
        {
            case nameof(AllowTrafficRouting):
                if (!AllowTrafficRouting)
                {
                    // Turning routing off forces local access off; turning routing on leaves it as
                    // it is.
                    AllowLocalNetworkAccess = false;
                }
                return;
            case nameof(AllowLocalNetworkAccess):
                // If the feature is hidden, any attempt to enable local access is reset to false;
                // that second change re-enters here, gives false again, and the setter guard stops
                // it.
                AllowLocalNetworkAccess &= ShowAllowNetworkAccess;
                return;
        }
    }
}
