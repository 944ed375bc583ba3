/*
 * Runs a modal that invites a device to the meshnet by email, with permission toggles, and sends
 * the invite through the invites service. The email is checked on submit by a Validator that reads
 * the Email property. Each property change passes through OnPropertyChanged: it ties local network
 * access to traffic routing and to the feature flag, and it publishes button-enable messages that
 * come back through Handle. The service status either fills the error section with a localized
 * header and body, or refreshes the invitation list, opens a success modal, closes this modal and
 * publishes an analytics event. Close unsubscribes the message handler before the screen closes.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using MeshnetInSharp.Network;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Common.Extensions;
using LorbeRel.Application.Commands;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Application.UIServices.Navigation.Dialog;
using LorbeRel.Application.ViewModels.Meshnet.Utilities;
using LorbeRel.Application.ViewModels.Validation;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Meshnet.Service;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Meshnet;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Validation;
using LorbeRel.Resources;
using LorbeRel.Shared;
using Melranex.UI.Controls.Theming;

namespace LorbeRel.Application.ViewModels.Meshnet.InviteModals.InviteDeviceModal;

public class MeshnetInviteDeviceModalViewModel : ValidationScreen
{
    private bool _isError;
    private bool _allowIncomingConnection;
    private bool _allowTrafficRouting;
    private bool _allowLocalNetworkAccess;
    /// <summary>
    /// Filled from feature config on each activation; while false, OnPropertyChanged keeps
    /// AllowLocalNetworkAccess false.
    /// </summary>
    private bool _showAllowNetworkAccess;
    /// <summary>
    /// Email validation message, kept apart from _invitationError, which holds the body of a
    /// service failure shown in the error section.
    /// </summary>
    private string _error;
    private string _invitationError;
    private string _errorHeader ;
    private bool _errorSectionVisible;
    private string _email;
    private readonly Validator _validator;
    private readonly IMeshnetServiceInvites _meshnetServiceInvites;
    private readonly IEventFacade _eventFacade;
    private readonly ISharedFeatureConfig _sharedFeatureConfig;
    private readonly IDialogService _dialogService;
    private readonly IMeshnetDocumentationUrlsHandler _documentationUrlsHandler;
    private readonly ILogger<MeshnetInviteDeviceModalViewModel> _logger;
    private readonly ILoggerFactory _loggerFactory;
    private bool _isLoading;
    private string _primaryButtonText;
    private bool _isEnabledPrimaryButton;
    private bool _allowFileSharing;
    private Theme _currentTheme;

    /// <summary>
    /// Raised with the invited email only after ShowSuccessPopup returns, and that method has
    /// already closed this modal, so listeners run after the close.
    /// </summary>
    public event EventHandler<string> SendInviteSuccess;

    /// <summary>
    /// Every setter in this class returns early when the value is unchanged, so PropertyChanged and
    /// the rules in OnPropertyChanged only run on real changes.
    /// </summary>
    public bool IsError
    {
        get => _isError;
        set
        {
            if (_isError == value)
            {
                return;
            }

            _isError = value;
            NotifyOfPropertyChange(nameof(IsError));
        }
    }

    public bool AllowIncomingConnection
    {
        get => _allowIncomingConnection;
        set
        {
            if (_allowIncomingConnection == value)
            {
                return;
            }

            _allowIncomingConnection = value;
            NotifyOfPropertyChange(nameof(AllowIncomingConnection));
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
            NotifyOfPropertyChange(nameof(AllowTrafficRouting));
        }
    }

    /// <summary>
    /// A true value set from outside is turned back to false by OnPropertyChanged when
    /// ShowAllowNetworkAccess is false.
    /// </summary>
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
            NotifyOfPropertyChange(nameof(AllowLocalNetworkAccess));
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
            NotifyOfPropertyChange(nameof(ShowAllowNetworkAccess));
        }
    }

    public string Error
    {
        get => _error;
        set
        {
            if (string.Equals(_error, value, StringComparison.Ordinal))
            {
                return;
            }

            _error = value;
            NotifyOfPropertyChange(nameof(Error));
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
            NotifyOfPropertyChange(nameof(InvitationError));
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
            NotifyOfPropertyChange(nameof(ErrorHeader));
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
            NotifyOfPropertyChange(nameof(ErrorSectionVisible));
        }
    }

    /// <summary>
    /// Each change re-enters OnPropertyChanged, which clears a shown validation error and publishes
    /// whether the button should be enabled.
    /// </summary>
    public string Email
    {
        get => _email;
        set
        {
            if (string.Equals(_email, value, StringComparison.Ordinal))
            {
                return;
            }

            _email = value;
            NotifyOfPropertyChange(nameof(Email));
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
            NotifyOfPropertyChange(nameof(IsLoading));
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
            NotifyOfPropertyChange(nameof(PrimaryButtonText));
        }
    }
    
    /// <summary>
    /// Driven by Handle from published messages rather than set directly on each Email edit.
    /// </summary>
    public bool IsEnabledPrimaryButton
    {
        get => _isEnabledPrimaryButton;
        set
        {
            if (_isEnabledPrimaryButton == value)
            {
                return;
            }

            _isEnabledPrimaryButton = value;
            NotifyOfPropertyChange(nameof(IsEnabledPrimaryButton));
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
            NotifyOfPropertyChange(nameof(AllowFileSharing));
        }
    }

    public Theme CurrentTheme
    {
        get => _currentTheme;
        set
        {
            if (_currentTheme == value)
            {
                return;
            }

            _currentTheme = value;
            NotifyOfPropertyChange(nameof(CurrentTheme));
        }
    }

    /// <summary>
    /// The toggle commands only log; they read the property's value when they run, so that value
    /// alone picks the On or Off event name.
    /// </summary>
    public IAsyncRelayCommand InviteDeviceCommand { get; }
    public IAsyncRelayCommand ToggleAllowFileSharingCommand { get; }
    public IAsyncRelayCommand ToggleAllowTrafficRoutingCommand { get; }
    public IAsyncRelayCommand ToggleAllowLocalNetworkAccessCommand { get; }
    public IAsyncRelayCommand ToggleAllowIncomingConnectionCommand { get; }

    public MeshnetInviteDeviceModalViewModel(
        IMeshnetServiceInvites meshnetServiceInvites,
        IEventFacade eventFacade,
        ISharedFeatureConfig sharedFeatureConfig,
        IDialogService dialogService,
        IMeshnetDocumentationUrlsHandler documentationUrlsHandler,
        ICommandFactory commandFactory,
        ILogger<MeshnetInviteDeviceModalViewModel> logger,
        ILoggerFactory loggerFactory)
    {
        _meshnetServiceInvites = meshnetServiceInvites;
        _eventFacade = eventFacade;
        // The rule reads Email through a lambda, so validation sees the value at Validate time,
        // not the null value present during construction.
        _validator = new Validator(
            new EmailValidationRule(
            () => Email,
            TranslationKeys.EmailAddress.GetEnumValue()));

        // Handle receives the messages that OnPropertyChanged publishes for Email; Close removes
        // this subscription.
        _eventFacade.Subscribe<MeshnetInvitationPrimaryButtonEnable>(Handle);
        _sharedFeatureConfig = sharedFeatureConfig;
        _dialogService = dialogService;
        _documentationUrlsHandler = documentationUrlsHandler;
        _logger = logger;
        _loggerFactory = loggerFactory;

        // Hooked before activation, so the defaults set in OnActivateAsync also pass through these
        // rules.
        PropertyChanged += OnPropertyChanged;

        InviteDeviceCommand = commandFactory.Create(nameof(InviteDeviceCommand), InviteDevice);
        ToggleAllowFileSharingCommand = commandFactory.Create(nameof(ToggleAllowFileSharingCommand), ToggleAllowFileSharing);
        ToggleAllowTrafficRoutingCommand = commandFactory.Create(nameof(ToggleAllowTrafficRoutingCommand), ToggleAllowTrafficRouting);
        ToggleAllowLocalNetworkAccessCommand = commandFactory.Create(nameof(ToggleAllowLocalNetworkAccessCommand), ToggleAllowLocalNetworkAccess);
        ToggleAllowIncomingConnectionCommand = commandFactory.Create(nameof(ToggleAllowIncomingConnectionCommand), ToggleAllowIncomingConnection);
    }

    /// <summary>
    /// Keeps the permission toggles consistent and turns Email edits into button-enable messages.
    /// </summary>
    private void OnPropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        switch(e.PropertyName)
        {
            case nameof(AllowTrafficRouting):
                // Turning routing off also clears local access. Example: routing true and local
                // true, the user turns routing off, and local becomes false.
                if (!AllowTrafficRouting)
                {
                    AllowLocalNetworkAccess = false;
                }
                break;
            case nameof(AllowLocalNetworkAccess):
                // Example: ShowAllowNetworkAccess false, local set to true; this sets it to false,
                // that change fires again, false AND false is still false, and the setter returns
                // early, which ends the re-entry. The rule checks only the feature flag, not
                // routing.
                AllowLocalNetworkAccess &= ShowAllowNetworkAccess;
                break;
            case nameof(Email):
                // Clears a stale validation message as soon as the user edits the address.
                if (IsError)
                {
                    CleanValidationErrors();
                }

                // Null or empty publishes false and any other text publishes true. Publishing is
                // not awaited; the returned task is passed to SafeIgnore with the logger.
                if (!Email.IsNullOrEmpty())
                {
                    _eventFacade.PublishAsync(new MeshnetInvitationPrimaryButtonEnable(true)).SafeIgnore(_logger);
                }
                else
                {
                    _eventFacade.PublishAsync(new MeshnetInvitationPrimaryButtonEnable(false)).SafeIgnore(_logger);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Resets the toggles and button state on every activation, so reopening the modal does not
    /// keep earlier choices.
    /// </summary>
    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        await base.OnActivateAsync(cancellationToken);

        AllowIncomingConnection = true;
        AllowTrafficRouting = false;
        AllowLocalNetworkAccess = false;
        AllowFileSharing = true;

        PrimaryButtonText = TranslationKeys.SendInvite.GetEnumValue();
        // The button stays disabled until an Email edit publishes true.
        IsEnabledPrimaryButton = false;        

        // Read after the toggles are reset; local access is already false here, so the new flag
        // value does not need to change it.
        ShowAllowNetworkAccess = await _sharedFeatureConfig.IsLocalNetworkAccessEnabled(cancellationToken);

        CleanValidationErrors();
    }

    public Task ToggleAllowIncomingConnection(CancellationToken ct)
    {
        _logger.LogUserJourneyEvent(AllowIncomingConnection ? "LinkedDevicesAllowIncomingConnectionToggledOn" : "LinkedDevicesAllowIncomingConnectionToggledOff");
        return Task.CompletedTask;
    }

    public Task ToggleAllowTrafficRouting(CancellationToken ct)
    {
        _logger.LogUserJourneyEvent(AllowTrafficRouting ? "LinkedDevicesAllowTrafficRoutingToggledOn" : "LinkedDevicesAllowTrafficRoutingToggledOff");
        return Task.CompletedTask;
    }

    public Task ToggleAllowLocalNetworkAccess(CancellationToken ct)
    {
        _logger.LogUserJourneyEvent(AllowLocalNetworkAccess ? "LinkedDevicesAllowLocalNetworkAccessToggledOn" : "LinkedDevicesAllowLocalNetworkAccessToggledOff");
        return Task.CompletedTask;
    }

    public Task ToggleAllowFileSharing(CancellationToken ct)
    {
        _logger.LogUserJourneyEvent(AllowFileSharing ? "LinkedDevicesAllowFileSharingToggledOn" : "LinkedDevicesAllowFileSharingToggledOff");
        return Task.CompletedTask;
    }

    /// <summary>
    /// Validation runs first, and invalid input returns without calling the service.
    /// </summary>
    public async Task InviteDevice(CancellationToken ct)
    {
        _logger.LogUserJourneyEvent("LinkedDevicesInviteDeviceClicked");
        if (!ValidateInput())
        {
            return;
        }

        IsLoading = true;
        IsEnabledPrimaryButton = true;
        // Sends the address and the four toggles as the permissions for the invited device, then
        // hands the returned status to HandleInviteDeviceResponse.
        var status = await _meshnetServiceInvites.InviteDevice(
            Email,
            AllowIncomingConnection,
            AllowTrafficRouting,
            AllowLocalNetworkAccess,
            AllowFileSharing);

        await HandleInviteDeviceResponse(status);
    }

    /// <summary>
    /// Error shows the error section and Success runs the success path; both clear IsLoading
    /// afterward. Any other status reaches default and changes nothing, so IsLoading keeps the true
    /// value set by InviteDevice.
    /// </summary>
    public async Task HandleInviteDeviceResponse(MeshnetReturnStatusWithError meshnetReturnStatus)
    {
        switch (meshnetReturnStatus.Status)
        {
            case MeshnetReturnStatus.Error:
                await HandleInviteDeviceResponseError(meshnetReturnStatus.ErrorCode);
                IsLoading = false;
                break;
            case MeshnetReturnStatus.Success:
                await ShowSuccessPopup();
                SendInviteSuccess?.Invoke(this, Email);
                IsLoading = false;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Casts the service's numeric code to Errors. Any code that matches none of these cases,
    /// including values the enum does not define, falls to default and gets the generic header and
    /// body.
    /// </summary>
    public async Task HandleInviteDeviceResponseError(int errorCode)
    {
        var errorCodeCase = (Errors)errorCode;
        switch (errorCodeCase)
        {
            case Errors.ALLOW_INCOMING_FILE_TRANSFER_ENABLED_ERROR:
                FailedToSendInvite(
                    TranslationKeys.MeshnetIncomingTransferAlreadyEnabledTitle.GetEnumValue(),
                    TranslationKeys.MeshnetIncomingTransferAlreadyEnabledBody.GetEnumValue());
                break;

            case Errors.NAME_CONTAINS_OBSCENITIES:
                FailedToSendInvite(
                    TranslationKeys.MeshnetCouldNotSendInvite.GetEnumValue(),
                    TranslationKeys.MeshnetNameContainsSlurs.GetEnumValue());
                break;

            case Errors.INVALID_INPUT:
                FailedToSendInvite(
                    TranslationKeys.MeshnetInvalidInput.GetEnumValue(),
                    TranslationKeys.MeshnetInvalidInputWhileInviting.GetEnumValue());
                break;

            case Errors.ALREADY_INVITED:
                FailedToSendInvite(
                    errorHeader: TranslationKeys.MeshnetUnableToSendInvitation.GetEnumValue(),
                    error: TranslationKeys.MeshnetDeviceAlreadySentInvite.GetEnumValue());
                break;
            case Errors.SELF_INVITATION:
                FailedToSendInvite(
                    errorHeader: TranslationKeys.MeshnetSelfInvitationError.GetEnumValue(),
                    error: TranslationKeys.MeshnetSelfInvitationErrorMessage.GetEnumValue());
                break;
            default:
                FailedToSendInvite(
                    TranslationKeys.MeshnetUnableToSendInvitation.GetEnumValue(),
                    TranslationKeys.MeshnetCouldNotSendInvite.GetEnumValue());
                break;
        }
    }

    /// <summary>
    /// Hides and empties the service-failure section only; the email validation message in Error is
    /// left unchanged.
    /// </summary>
    public void CloseErrorSection()
    {
        ErrorSectionVisible = false;
        ErrorHeader = string.Empty;
        InvitationError = string.Empty;
    }

    /// <summary>
    /// While the button text equals the OK translation, messages are ignored so they cannot change
    /// its enabled state; the shown code only sets the text to the send-invite translation.
    /// </summary>
    public async Task Handle(MeshnetInvitationPrimaryButtonEnable message, CancellationToken cancellationToken)
    {
        if (PrimaryButtonText != TranslationKeys.MeshnetOk.GetEnumValue())
        {
            IsEnabledPrimaryButton = message.IsEnabled;
        }
    }

    /// <summary>
    /// Logs the cancel click before closing, so the event is recorded even though the close also
    /// drops the subscription.
    /// </summary>
    public async Task CloseAndFireUserJourneyEvent()
    {
        _logger.LogUserJourneyEvent("LinkedDevicesInviteDeviceCancelClicked");
        await Close();
    }

    /// <summary>
    /// This and the three methods below each log a hyperlink event, then ask the documentation
    /// handler to open the matching permission page.
    /// </summary>
    public async Task OpenAllowReceivingFilesPermissionUrl()
    {
        _logger.LogUserJourneyEvent("MeshnetInviteDeviceFileSharingHyperlinkClicked");
        await _documentationUrlsHandler.OpenMeshnetFileSharingPermissionPage();
    }

    public async Task OpenAllowRemoteAccessPermissionUrl()
    {
        _logger.LogUserJourneyEvent("MeshnetInviteDeviceRemoteAccessHyperlinkClicked");
        await _documentationUrlsHandler.OpenMeshnetRemoteAccessPermissionPage();
    }

    public async Task OpenAllowTrafficRoutingPermissionUrl()
    {
        _logger.LogUserJourneyEvent("MeshnetInviteDeviceTrafficRoutingHyperlinkClicked");
        await _documentationUrlsHandler.OpenMeshnetTrafficRoutingPermissionPage();
    }

    public async Task OpenAllowLocalNetworkPermissionUrl()
    {
        _logger.LogUserJourneyEvent("MeshnetInviteDeviceLocalNetworkHyperlinkClicked");
        await _documentationUrlsHandler.OpenMeshnetLocalNetworkAccessPermissionPage();
    }

    /// <summary>
    /// Returns true when the email passes. Example: "abc" fails the email rule, so errors has one
    /// entry, Error gets the first message for the EmailAddress field, IsError becomes true and the
    /// method returns false.
    /// </summary>
    private bool ValidateInput()
    {
        // Clears earlier results so a message from a previous attempt does not remain after a
        // valid retry.
        CleanValidationErrors();

        IList<string> errors = Validate(_validator);
        bool hasErrors = errors.Count > 0;

        if (hasErrors)
        {
            Error = GetFirstError(errors, TranslationKeys.EmailAddress.GetEnumValue());
            IsError = true;
        }

        return !hasErrors;
    }

    /// <summary>
    /// Resets both the displayed message and the error store kept by the base class through
    /// ClearErrors.
    /// </summary>
    private void CleanValidationErrors()
    {
        Error = string.Empty;
        IsError = false;
        ClearErrors();
    }

    /// <summary>
    /// Header comes first and body second; callers that use named arguments pass them the same way.
    /// </summary>
    private void FailedToSendInvite(string errorHeader, string error)
    {
        ErrorSectionVisible = true;
        ErrorHeader = errorHeader;
        InvitationError = error;
    }

    /// <summary>
    /// The refresh is awaited first so the list is reloaded before the modal goes away. ShowModal
    /// is not awaited, so this modal closes without waiting for the success modal to be dismissed,
    /// and the analytics event is published after the close.
    /// </summary>
    public async Task ShowSuccessPopup()
    {
        await _eventFacade.PublishAsync(new RefreshMeshnetInvitationList());

        _dialogService.ShowModal(new MeshnetInviteDeviceSuccessModalViewModel(
            Email,
            _loggerFactory.CreateLogger<MeshnetInviteDeviceSuccessModalViewModel>())).SafeIgnore(_logger);

        await Close();
        await _eventFacade.PublishAsync(new AnalyticsEvent(UIAnalyticItemType.Invitation, "invitation_sent", "link_devices_screen"));
    }

    /// <summary>
    /// Unsubscribes before closing so later button-enable messages do not reach the closed
    /// instance.
    /// </summary>
    private async Task Close()
    {
        _eventFacade.Unsubscribe<MeshnetInvitationPrimaryButtonEnable>(Handle);
        await TryCloseAsync();
    }
}
