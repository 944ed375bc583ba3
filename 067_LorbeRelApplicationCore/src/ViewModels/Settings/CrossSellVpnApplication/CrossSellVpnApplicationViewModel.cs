/*
 * Lets the user send an email invite for the VPN app to an address prefilled from the current
 * user, and opens download pages for mobile apps and a browser add-on using URLs from remote
 * config. SendEmail validates the address with a single email rule, marks the screen busy, calls
 * the invite API and passes either the returned result or the caught exception to HandleResult.
 * HandleResult sets Error or SuccessMessage, logs, and reports analytics or crash data. Editing
 * Email clears both messages, and IsBusy drives CanSendEmail so sending is disabled while a
 * request is running.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.Upsell;
using LorbeRel.Core.Messages.Shell;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.UpSell;
using LorbeRel.Core.Models.Users;
using LorbeRel.Core.Validation;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.Messages.Popups;
using LorbeRel.Application.Core.ViewModels.Validation;
using LorbeRel.Logging;
using LorbeRel.Resources;
using Screen = Caliburn.Micro.Screen;
using LorbeRel.EventFacade.Infrastructure;

namespace LorbeRel.Application.Core.ViewModels.Settings.CrossSellVpnApplication
{
    public class CrossSellVpnApplicationViewModel : ValidationScreen
    {
        private readonly IEventFacade _eventFacade;
        private readonly Logging.Abstractions.ILog _log;
        private readonly IAnalyticsClient _analyticsClient;
        private readonly IRemoteConfigSettingsManager _settings;
        private readonly IUpsellInviteApiClient _upsellInviteApiClient;
        private readonly QrCodeViewModel _codeViewModel;
        private readonly ICrashReporting _crashReporting;
        private readonly IBridaLiaAnalytics _analytics;

        private readonly Validator _validator;
        private readonly CurrentUser _currentUser;

        private string _email;
        private string _error;
        private string _successMessage;
        private bool _isBusy;
        private bool _emailIsSent;

        public CrossSellVpnApplicationViewModel(
            IEventFacade eventFacade,
            IAnalyticsClient analyticsClient,
            IBridaLiaAnalytics analytics,
            IRemoteConfigSettingsManager settings,
            IUpsellInviteApiClient upsellInviteApiClient,
            ICrashReporting crashReporting,
            CurrentUser currentUser,
            QrCodeViewModel codeViewModel)
        {
            _log = LogProvider.GetCurrentClassLogger();
            _eventFacade = eventFacade;
            _analyticsClient = analyticsClient;
            _settings = settings;
            _upsellInviteApiClient = upsellInviteApiClient;
            _crashReporting = crashReporting;
            _currentUser = currentUser;
            _codeViewModel = codeViewModel;
            _analytics = analytics;

            // The rule takes a getter rather than a value, so each Validate call checks whatever
            // Email holds at that moment.
            _validator = new Validator(
                new EmailValidationRule(() => Email, TranslationKeys.EmailIsNotValid.GetValue())
            );
        }

        public string Email
        {
            get => _email;
            set
            {
                // Any edit clears error and success text, so a message from an earlier attempt
                // never stays next to a changed address.
                Set(ref _email, value);
                CleanValidationErrors();
            }
        }

        public string Error
        {
            get => _error;
            set => Set(ref _error, value);
        }

        public string SuccessMessage
        {
            get => _successMessage;
            set => Set(ref _successMessage, value);
        }

        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                Set(ref _isBusy, value);
                // CanSendEmail is computed from IsBusy and has no setter, so it must be announced
                // here whenever IsBusy changes.
                NotifyOfPropertyChange(() => CanSendEmail);
            }
        }

        public bool CanSendEmail
        {
            get => !IsBusy;
        }

        public bool EmailIsSent
        {
            get => _emailIsSent;
            set => Set(ref _emailIsSent, value);
        }

        protected override async Task OnActivateAsync(System.Threading.CancellationToken cancellationToken)
        {
            await base.OnActivateAsync(cancellationToken);

            // With a null current user object Email is set to null rather than throwing.
            Email = _currentUser?.User().Email;
            CleanValidationErrors();
        }

        public async void SendEmail()
        {
            try
            {
                // On failed validation it returns before IsBusy is set; the finally block still
                // runs and sets IsBusy to false.
                if (!ValidateInput())
                {
                    return;
                }

                IsBusy = true;
                _analyticsClient.TriggerEvent(new AnalyticsParameters(AnalyticsItemNames.VpnCrossSellSettingsAction, AnalyticsActionNames.SendEmailInvite));
                var result = await _upsellInviteApiClient.SendUpSellEmailInvite(Email);
                // EmailIsSent becomes true whenever the API call returns without throwing,
                // whatever result type HandleResult saw.
                HandleResult(result, null);
                EmailIsSent = true;
            }
            catch (LorbeRelApiException ex)
            {
                HandleResult(null, ex);
            }
            catch (Exception ex)
            {
                HandleResult(null, ex);
            }
            finally
            {
                IsBusy = false;
            }
        }

        public async Task ShowQr()
        {
            // The popup message carries the single QrCodeViewModel injected in the constructor, so
            // every call shows the same screen instance.
            await _eventFacade.PublishOnUIThreadAsync(new ShowPopupWindowMessage(_codeViewModel, true), nameof(ShowQr));
        }

        public async void VpnAndroidLinkButton()
        {
            var url = await _settings.GetAndroidAppUrl();
            OpenDownloadPage(url, AnalyticsActionNames.DownloadAndroidApp);
        }

        public async void VpnIosLinkButton()
        {
            var url = await _settings.GetIosAppUrl();
            OpenDownloadPage(url, AnalyticsActionNames.DownloadIosApp);
        }

        public async void OpenBrowserAddonPage()
        {
            var url = await _settings.GetBrowserAppUrl();
            // The browser add-on has no dedicated analytics action name, so it reports "generic"
            // and also sends a separate hyperlink event.
            OpenDownloadPage(url, "generic");
            _analytics.HyperlinkClicked("settings_tab", "open_browser_addon_page");
        }

        private bool ValidateInput()
        {
            CleanValidationErrors();
            // Validity depends only on whether the returned errors are empty; Error is set from
            // GetFirstError even when there are none.
            var errors = Validate(_validator);
            Error = GetFirstError(errors, TranslationKeys.EmailIsNotValid.GetValue());
            return !errors.Any();
        }

        private void OpenDownloadPage(string url, string analyticsAction)
        {
            // The publish task is not awaited, so the analytics event fires without waiting for
            // the browser message to be handled.
            _eventFacade.PublishOnUIThreadAsync(new ShowBrowserMessage(url), nameof(OpenDownloadPage));
            _analyticsClient.TriggerEvent(new AnalyticsParameters(AnalyticsItemNames.VpnCrossSellSettingsAction, analyticsAction));
        }

        private void CleanValidationErrors()
        {
            // Empty strings, not null, are the cleared state for both messages.
            Error = string.Empty;
            SuccessMessage = string.Empty;
            CleanErrors();
        }

        private void HandleResult(UpSellInviteEmailSendResult emailSendResult, Exception exception)
        {
            // A result takes precedence over an exception; when both are null the method does
            // nothing.
            if (emailSendResult is { } result)
            {
                switch (result.Type)
                {
                    case EmailSendResultType.Success:
                        SuccessMessage = TranslationKeys.UpSellInviteSuccessMessage.GetValue();
                        _log.Info($"Email invite sent.");
                        _analyticsClient.TriggerEvent(new AnalyticsParameters(AnalyticsItemNames.VpnCrossSellSettingsAction, AnalyticsActionNames.EmailSentConfirmed, AnalyticsLabelNames.Success));
                        break;
                    // UserInputError shows the server-supplied Error text as is and reports the
                    // numeric ErrorCode as the analytics label.
                    case EmailSendResultType.UserInputError:
                        Error = result.Error;
                        _log.Error(result.Error);
                        _analyticsClient.TriggerEvent(new AnalyticsParameters(AnalyticsItemNames.VpnCrossSellSettingsAction, AnalyticsActionNames.EmailSentConfirmed, result.ErrorCode.ToString()));
                        break;
                    default:
                        Error = TranslationKeys.UpSellInviteErrorMessage.GetValue();
                        _log.Error($"Failed to send invite. Error code {result.ErrorCode}");
                        // An ErrorCode of -1 is sent as an empty label; any other code, such as
                        // 503, is sent as its text "503".
                        _analyticsClient.TriggerEvent(new AnalyticsParameters(AnalyticsItemNames.VpnCrossSellSettingsAction, AnalyticsActionNames.EmailSentConfirmed, result.ErrorCode == -1 ? string.Empty : result.ErrorCode.ToString()));
                        break;
                }

                return;
            }

            if (exception is LorbeRelApiException apiException)
            {
                Error = TranslationKeys.UpSellInviteErrorMessage.GetValue();
                _log.Error("Failed to send invite email.", apiException);
                // The API exception is wrapped in LorbeRelApiSpecifiedException, and its
                // AdditionalContent is attached under the "ADDITIONAL INFO" label.
                _crashReporting.SendException(new LorbeRelApiSpecifiedException("Failed to send invite email.", apiException), "ADDITIONAL INFO", apiException.AdditionalContent);
                return;
            }

            if (exception is not null)
            {
                // Other exceptions show the same generic invite error but are reported unwrapped
                // and without extra content.
                Error = TranslationKeys.UpSellInviteErrorMessage.GetValue();
                _log.Error("Failed to send invite.", exception);
                _crashReporting.SendException(exception);
            }
        }
    }
}
