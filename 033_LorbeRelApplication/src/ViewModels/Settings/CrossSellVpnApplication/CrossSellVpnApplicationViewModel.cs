/*
 * Settings screen for getting other apps. It can email download links to the user, show a QR-code
 * dialog, or open the Android, iOS or browser add-on download pages, with URLs taken from remote
 * config. Activation prefills Email from the current user and clears messages. SendEmail validates
 * the address with a single email rule and marks the screen busy while the invite API runs. It
 * then turns the result into either SuccessMessage or Error. Every action publishes a click event
 * first, and editing Email clears any earlier messages.
 */
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Shell.Abstractions;
using LorbeRel.Application.UIServices.Navigation.Dialog;
using LorbeRel.Application.ViewModels.Validation;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.Upsell;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.Settings.Profile;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.UpSell;
using LorbeRel.Core.Validation;
using LorbeRel.Resources;
using LorbeRel.Shared;
using LorbeRel.Core.Interfaces.Application;

namespace LorbeRel.Application.ViewModels.Settings.CrossSellVpnApplication
{
    public class CrossSellVpnApplicationViewModel : ValidationScreen
    {
        private readonly IEventFacade _eventFacade;
        private readonly IRemoteConfigSettingsManager _settings;
        private readonly IUpsellInviteApiClient _upsellInviteApiClient;
        private readonly ILogger<CrossSellVpnApplicationViewModel> _logger;
        private readonly QrCodeViewModel _codeViewModel;
        private readonly IDialogService _dialogService;
        private readonly IBrowser _browser;

        private readonly Validator _validator;
        private readonly ICurrentUser _currentUser;

        private string _email;
        private string _error;
        private string _successMessage;
        private bool _isBusy;
        private bool _emailIsSent;

        public CrossSellVpnApplicationViewModel(IEventFacade eventFacade,
                                                IRemoteConfigSettingsManager settings,
                                                IUpsellInviteApiClient upsellInviteApiClient,
                                                ICurrentUser currentUser,
                                                QrCodeViewModel codeViewModel,
                                                IDialogService dialogService,
                                                IBrowser browser,
                                                ILogger<CrossSellVpnApplicationViewModel> logger)
        {
            _eventFacade = eventFacade;
            _settings = settings;
            _upsellInviteApiClient = upsellInviteApiClient;
            _currentUser = currentUser;
            _codeViewModel = codeViewModel;
            _dialogService = dialogService;
            _browser = browser;
            _logger = logger;

            // The rule reads Email through a lambda, so it checks the value present at validation
            // time rather than at construction.
            _validator = new Validator(new EmailValidationRule(() => Email, TranslationKeys.ProfilePageEmailYourLinksFieldInvalid.GetValue()));

            // Subscribes to its own notifications so edits to Email clear stale messages and
            // IsBusy changes refresh CanSendEmail.
            PropertyChanged += OnPropertyChanged;
        }

        public string Email
        {
            get => _email;
            set
            {
                if (string.Equals(_email, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                _email = value;
                NotifyOfPropertyChange(nameof(Email));
            }
        }

        public string Error
        {
            get => _error;
            set
            {
                if (string.Equals(_error, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                _error = value;
                NotifyOfPropertyChange(nameof(Error));
            }
        }

        public string SuccessMessage
        {
            get => _successMessage;
            set
            {
                if (string.Equals(_successMessage, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                _successMessage = value;
                NotifyOfPropertyChange(nameof(SuccessMessage));
            }
        }

        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                if (_isBusy == value)
                {
                    return;
                }

                _isBusy = value;
                // CanSendEmail is notified here and again from OnPropertyChanged. Caliburn.Micro's
                // Can-prefix convention uses it to disable the SendEmail action while a request
                // runs.
                NotifyOfPropertyChange(nameof(CanSendEmail));
                NotifyOfPropertyChange(nameof(IsBusy));
            }
        }

        public bool CanSendEmail => !IsBusy;

        public bool EmailIsSent
        {
            get => _emailIsSent;
            set
            {
                if (_emailIsSent == value)
                {
                    return;
                }

                _emailIsSent = value;
                NotifyOfPropertyChange(nameof(EmailIsSent));
            }
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            await base.OnActivateAsync(cancellationToken);
            // Setting Email clears messages only when the value changes, so the explicit call
            // covers the case where it is unchanged.
            Email = _currentUser.User.Email;
            CleanValidationErrors();
        }

        public async Task SendEmail()
        {
            // Published before validation so every click is recorded, even with an invalid
            // address. SafeIgnore discards the returned task.
            _eventFacade.Publish(new EmailDownloadLinksClicked()).SafeIgnore();

            if (!ValidateInput())
            {
                return;
            }

            // Set only after validation passes, so an invalid address never disables the button.
            IsBusy = true;

            UpSellInviteEmailSendResult result = await _upsellInviteApiClient.SendUpSellEmailInvite(Email);
            // IsBusy is reset only after the result has been turned into messages.
            HandleResult(result);

            IsBusy = false;
        }

        public async Task ShowQr()
        {
            _eventFacade.Publish(new GetQRCodeClicked()).SafeIgnore();
            // Reuses the same injected QR-code screen instance for every modal.
            await _dialogService.ShowModal(_codeViewModel);
        }

        public async Task VpnAndroidLinkButton()
        {
            _eventFacade.Publish(new LinkForAndroidClicked()).SafeIgnore();
            string playStoreLink = await _settings.GetAndroidAppUrl();
            await OpenDownloadPage(playStoreLink);
        }

        public async Task VpnIosLinkButton()
        {
            _eventFacade.Publish(new LinkForIOSClicked()).SafeIgnore();
            string appStoreLink = await _settings.GetIosAppUrl();
            await OpenDownloadPage(appStoreLink);
        }

        public async Task OpenBrowserAddonPage()
        {
            _eventFacade.Publish(new AddBrowserExtensionClicked()).SafeIgnore();
            string link = await _settings.GetBrowserAppUrl();
            await OpenDownloadPage(link);
            // This analytics event is published only after the page-open call completes.
            _eventFacade.Publish(new AnalyticsEvent(global::LorbeRel.Core.Enums.UIAnalyticItemType.BROWSER_ADDON_PAGE, "open_browser_addon_page", "settings_tab")).SafeIgnore();
        }

        private bool ValidateInput()
        {
            // Messages and errors from earlier attempts are cleared first, so only the errors from
            // this run are shown.
            CleanValidationErrors();

            var errors = Validate(_validator);
            // Error gets the first validation error. GetFirstError is also given the invalid-email
            // text.
            Error = GetFirstError(errors, TranslationKeys.ProfilePageEmailYourLinksFieldInvalid.GetValue());

            // True only when the validator returned no errors.
            return !errors.Any();
        }

        private async Task OpenDownloadPage(string url)
        {
            await _browser.Open(url);
        }

        private void CleanValidationErrors()
        {
            // Clearing to empty strings raises change notifications only if a message was showing.
            Error = string.Empty;
            SuccessMessage = string.Empty;
            ClearErrors();
        }

        private void HandleResult(UpSellInviteEmailSendResult upSellEmailSendResult)
        {
            // The result is deconstructed into its type, message and code. Only Fail uses the
            // message and only the default branch uses the code.
            var (result, errorMessage, errorCode) = upSellEmailSendResult.Result;

            switch (result)
            {
                case EmailSendResultType.Success:
                    SuccessMessage = TranslationKeys.ProfilePageEmailYourLinksEmailSent.GetValue();
                    // EmailIsSent is true only after a successful send, and any failure resets it
                    // to false.
                    EmailIsSent = true;

                    _logger.LogInformation("Email invite sent.");
                    break;
                case EmailSendResultType.Fail:
                    // The API's own message is shown to the user as-is.
                    Error = errorMessage;
                    _logger.LogError(errorMessage);
                    EmailIsSent = false;
                    break;
                default:
                    // Any result type other than Success or Fail shows the generic API error and
                    // logs the error code.
                    Error = TranslationKeys.ApiExceptionGenericMessage.GetValue();
                    _logger.LogError("Failed to send invite. Error code {code}", errorCode);
                    EmailIsSent = false;
                    break;
            }
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(Email):
                    // Error and SuccessMessage changes made by CleanValidationErrors match no case
                    // here, so clearing does not loop back.
                    CleanValidationErrors();
                    break;
                case nameof(IsBusy):
                    NotifyOfPropertyChange(() => CanSendEmail);
                    break;
            }
        }
    }
}
