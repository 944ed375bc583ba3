/*
 * Backs the dialog for inviting a device to Meshnet by e-mail: it holds the three permission
 * toggles, checks the address, calls the invite service and turns its result into error text or a
 * success event. Editing Email clears validation state and tells the host, through the event
 * facade, whether the primary button should be enabled. InviteDevice validates first, then
 * publishes a click message, calls the service and maps the returned status and error code to a
 * header and message. Errors are mirrored to a footer through MeshnetInvitationFooterErrorMessage,
 * shown by FailedToSendInvite or ValidateInput and hidden by CleanValidationErrors.
 */
using System.Linq;
using System.Threading.Tasks;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.Services.Theming;
using LorbeRel.Application.Core.ViewModels.Validation;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Meshnet.Service;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Meshnet;
using LorbeRel.Core.Models.Notifications.Meshnet.Invitation;
using LorbeRel.Core.Validation;
using LorbeRel.Resources;
using LorbeRel.Shared;
using LorbeRel.EventFacade.Infrastructure;

namespace LorbeRel.Application.Core.ViewModels.Meshnet.InviteModals.InviteDeviceModal
{
    public class MeshnetInviteDeviceModalViewModel : ValidationScreen
    {
        private readonly Validator _validator;
        private readonly IMeshnetServiceInvites _meshnetServiceInvites;
        private readonly IEventFacade _eventFacade;

        private bool _allowIncomingConnection;
        private bool _allowTrafficRouting;
        private bool _allowLocalNetworkAccess;
        private string _error;
        private string _email;
        private string _invitationError;
        private string _errorHeader;
        private bool _errorSectionVisible;
        private bool _isLoading;
        private bool _isError;
        private AppTheme _currentTheme;
        private bool _showAllowNetworkAccess;

        public bool IsError
        {
            get => _isError;
            set => Set(ref _isError, value);
        }

        public bool AllowIncomingConnection
        {
            get => _allowIncomingConnection;
            set => Set(ref _allowIncomingConnection, value);
        }

        public bool AllowTrafficRouting
        {
            get => _allowTrafficRouting;
            set
            {
                Set(ref _allowTrafficRouting, value);
                // Turning routing off also switches local network access off; turning it on leaves
                // local access as it was, so local access must be set again on its own.
                if (!value) 
                    AllowLocalNetworkAccess = false;
            }
        }

        public bool AllowLocalNetworkAccess
        {
            get => _allowLocalNetworkAccess;
            // Stores the requested value only while ShowAllowNetworkAccess is true; while it is
            // false every assignment stores false, so OnActivateAsync's true becomes false. This
            // setter does not look at AllowTrafficRouting.
            set => Set(ref _allowLocalNetworkAccess, value && ShowAllowNetworkAccess);
        }

        /// <summary>
        /// Changing this does not recompute AllowLocalNetworkAccess; the gate takes effect on the
        /// next assignment to that property.
        /// </summary>
        public bool ShowAllowNetworkAccess
        {
            get => _showAllowNetworkAccess;
            set => Set(ref _showAllowNetworkAccess, value);
        }

        public string Error
        {
            get => _error;
            set => Set(ref _error, value);
        }

        public string InvitationError
        {
            get => _invitationError;
            set => Set(ref _invitationError, value);
        }

        public string ErrorHeader
        {
            get => _errorHeader;
            set => Set(ref _errorHeader, value);
        }

        public bool ErrorSectionVisible
        {
            get => _errorSectionVisible;
            set => Set(ref _errorSectionVisible, value);
        }

        public string Email
        {
            get => _email;
            set
            {
                Set(ref _email, value);
                // Any edit drops the previous validation message and footer error, so an error
                // shown for an earlier address disappears as soon as the user types.
                CleanValidationErrors();
                // The primary button is enabled only for a non-empty address, and null and empty
                // both disable it; whether the address is valid is checked only in InviteDevice.
                if (!string.IsNullOrEmpty(_email))
                    _eventFacade.PublishOnUIThreadAsync(new MeshnetInvitationPrimaryButtonEnableMessage(true));
                else
                    _eventFacade.PublishOnUIThreadAsync(new MeshnetInvitationPrimaryButtonEnableMessage(false));
            }
        }

        public bool IsLoading
        {
            get => _isLoading;
            set => Set(ref _isLoading, value);
        }

        public MeshnetInviteDeviceModalViewModel(IMeshnetServiceInvites meshnetServiceInvites,
            IEventFacade eventFacade, IThemeManager themeManager)
        {
            _meshnetServiceInvites = meshnetServiceInvites;
            _eventFacade = eventFacade;

            // The rule reads Email through a lambda, so each validation checks the value current
            // at that moment rather than the value at construction.
            _validator = new Validator(new EmailValidationRule(() => Email,
                TranslationKeys.MeshnetInviteDeviceValidationEmail.GetValue()));
            CurrentTheme = themeManager.GetCurrentTheme();
        }

        protected override async Task OnActivateAsync(System.Threading.CancellationToken cancellationToken)
        {
            await base.OnActivateAsync(cancellationToken);

            // Each activation turns all three permissions on. Routing is set before local access
            // so its setter cannot clear local access afterwards, and local access still ends up
            // false while ShowAllowNetworkAccess is false.
            AllowIncomingConnection = true;
            AllowTrafficRouting = true;
            AllowLocalNetworkAccess = true;

            // Clears any validation error left from an earlier activation of the same instance.
            CleanValidationErrors();
        }

        public AppTheme CurrentTheme
        {
            get => _currentTheme;
            set => Set(ref _currentTheme, value);
        }

        public void ToggleAllowIncomingConnection()
        {
            AllowIncomingConnection = !AllowIncomingConnection;
        }

        public void ToggleAllowTrafficRouting()
        {
            AllowTrafficRouting = !AllowTrafficRouting;
        }

        public void ToggleAllowLocalNetworkAccess()
        {
            // Goes through the setter, so toggling on still yields false while
            // ShowAllowNetworkAccess is false.
            AllowLocalNetworkAccess = !AllowLocalNetworkAccess;
        }

        /// <summary>
        /// Stops before any service call if the e-mail fails validation. IsLoading is reset only
        /// for Undefined, Failure, Failed and Success results, so any other status leaves it set.
        /// </summary>
        public async Task InviteDevice()
        {
            // Invalid input returns before IsLoading is set or the click message is published, so
            // neither happens for a rejected address.
            var valid = ValidateInput();
            if (!valid)
                return;

            IsLoading = true;

            // The click message is published and awaited before the service call starts.
            await _eventFacade.Publish(
                new MeshnetSendInvitationClicked());
            // The permissions are sent as they stand at this moment, with AllowLocalNetworkAccess
            // already filtered by ShowAllowNetworkAccess.
            var result = await _meshnetServiceInvites.InviteDevice(Email, AllowIncomingConnection, AllowTrafficRouting,
                AllowLocalNetworkAccess);
            switch (result.Status)
            {
                case MeshnetReturnStatus.Undefined:
                case MeshnetReturnStatus.Failure:
                case MeshnetReturnStatus.Failed:
                    // Undefined, Failure and Failed share one mapping from error code to header
                    // and message text.
                    switch (result.ErrorCode)
                    {
                        case MeshnetReturnCode.SelfInvitation:
                            FailedToSendInvite(
                                TranslationKeys.MeshnetInviteDeviceFailedToSendInviteCantSendYourselfHeader.GetValue(),
                                TranslationKeys.MeshnetInviteDeviceFailedToSendInviteCantSendYourselfError
                                    .GetValue());
                            break;
                        case MeshnetReturnCode.FailedToCreateInvitation:
                            FailedToSendInvite(
                                TranslationKeys.MeshnetInviteDeviceFailedToSendInviteAlreadyInvitedHeader.GetValue(),
                                TranslationKeys.MeshnetInviteDeviceFailedToSendInviteAlreadyInvitedError
                                    .GetValue());
                            break;
                        case MeshnetReturnCode.InviteeHasReachedInviteLimit:
                            FailedToSendInvite(
                                TranslationKeys.MeshnetInviteDeviceFailedToSendInviteInviteeIsAtTheLimitHeader.GetValue(),
                                TranslationKeys.MeshnetInviteDeviceFailedToSendInviteInviteeIsAtTheLimitError
                                    .GetValue());
                            break;
                        // Any error code other than the three above shows the
                        // device-already-registered text.
                        default:
                            FailedToSendInvite(
                                TranslationKeys.MeshnetInviteDeviceFailedToSendInviteDeviceAlreadyRegisteredHeader.GetValue(),
                                TranslationKeys.MeshnetInviteDeviceFailedToSendInviteDeviceAlreadyRegisteredError
                                    .GetValue());
                            break;
                    }

                    IsLoading = false;
                    break;

                case MeshnetReturnStatus.Success:
                    // Success notifies the bus and then raises SendInviteSuccess with the address
                    // that was just sent.
                    _eventFacade.PublishOnUIThreadAsync(new MeshnetInvitationSuccessMessage());
                    SendInviteSuccess?.Invoke(this, Email);
                    IsLoading = false;
                    break;
            }
        }

        /// <summary>
        /// Resets only the local error fields; unlike CleanValidationErrors it publishes no footer
        /// message.
        /// </summary>
        public void CloseErrorSection()
        {
            ErrorSectionVisible = false;
            ErrorHeader = string.Empty;
            InvitationError = string.Empty;
        }

        /// <summary>
        /// Raised only from the Success branch of InviteDevice, with the invited e-mail as its
        /// argument.
        /// </summary>
        public event System.EventHandler<string> SendInviteSuccess;

        private bool ValidateInput()
        {
            // Clearing first ensures that a message from an earlier attempt does not stay on
            // screen when this attempt passes.
            CleanValidationErrors();

            var errors = Validate(_validator);

            if (errors.Any())
            {
                Error = GetFirstError(errors, TranslationKeys.MeshnetInviteDeviceValidationEmail.GetValue());
                IsError = true;
                // The footer is told to show an error as well, so a failed check appears both in
                // Error and in the footer.
                _eventFacade.PublishOnUIThreadAsync(new MeshnetInvitationFooterErrorMessage(true,
                    TranslationKeys.MeshnetInviteDeviceFailedToSendInviteDeviceAlreadyRegisteredHeader.GetValue(),
                    TranslationKeys.MeshnetInviteDeviceFailedToSendInviteDeviceAlreadyRegisteredError.GetValue()));
            }

            // True only when the validator reported no errors.
            return !errors.Any();
        }

        private void CleanValidationErrors()
        {
            Error = string.Empty;
            IsError = false;
            // Hides the footer error with an empty header and text; the inherited CleanErrors then
            // clears the screen's own validation state.
            _eventFacade.PublishOnUIThreadAsync(new MeshnetInvitationFooterErrorMessage(false, "", ""));
            CleanErrors();
        }

        private void FailedToSendInvite(string errorHeader, string error)
        {
            // The properties are set before publishing because the footer message is built from
            // their values.
            ErrorSectionVisible = true;
            ErrorHeader = errorHeader;
            InvitationError = error;
            _eventFacade.PublishOnUIThreadAsync(new MeshnetInvitationFooterErrorMessage(ErrorSectionVisible,
                ErrorHeader, InvitationError));
        }
    }
}
