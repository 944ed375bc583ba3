/*
 * Backs the popup where the user adds another email address to Dark Web Monitor. Typing into Email
 * clears any error already shown. ContinueButtonClick validates the address, asks the manager to
 * create a subscription for the trimmed text and, on success, publishes a request to show the
 * verify-email popup for the new subscription. API failures are turned into a translated message
 * by ShowErrorMessage, and exceptions are logged and shown as the generic error. Every outcome
 * reaches the view through the single EmailValidationError property.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using LorbeRel.Application.UIServices.DarkWebMonitor.Messages;
using LorbeRel.Application.ViewModels.Validation;
using LorbeRel.Core.Enums.DarkWebMonitor;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.DarkWebMonitor;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.DarkWebMonitor.Popups;
using LorbeRel.Core.Models.DarkWebMonitor;
using LorbeRel.Core.Validation;
using LorbeRel.Resources;
using LorbeRel.Shared;

namespace LorbeRel.Application.ViewModels.DarkWebMonitor.Popups
{
    public class AddEmailViewModel : ValidationScreen
    {
        private IDarkWebMonitorManager _darkWebMonitorManager;
        private ILogger<AddEmailViewModel> _logger;
        private IEventFacade _eventFacade;
        private string _email;
        private string _emailValidationError;
        private bool _showButtonSpinner;

        public AddEmailViewModel(
            IDarkWebMonitorManager darkWebMonitorManager,
            ILogger<AddEmailViewModel> logger,
            IEventFacade eventFacade)
        {
            _darkWebMonitorManager = darkWebMonitorManager;
            _logger = logger;
            _eventFacade = eventFacade;
            _email = string.Empty;
            _emailValidationError = string.Empty;
        }

        public string Email
        {
            get => _email;
            set
            {
                // Ordinal comparison means only an exact character change counts, so assigning the
                // same text neither clears errors nor raises a notification.
                if (string.Equals(_email, value, StringComparison.Ordinal))
                {
                    return;
                }

                _email = value;
                // Errors are cleared as soon as the text changes, so a stale message disappears
                // while the user edits the address.
                OnEmailChanged();
                NotifyOfPropertyChange();
            }
        }

        public string EmailValidationError
        {
            get => _emailValidationError;
            set
            {
                if (string.Equals(_emailValidationError, value, StringComparison.Ordinal))
                {
                    return;
                }

                _emailValidationError = value;
                NotifyOfPropertyChange();
            }
        }

        public bool ShowButtonSpinner
        {
            get => _showButtonSpinner;
            private set
            {
                if (_showButtonSpinner == value)
                {
                    return;
                }

                _showButtonSpinner = value;
                NotifyOfPropertyChange();
            }
        }

        public async Task ContinueButtonClick()
        {
            // The click is reported before validation, so it is published even when the input is
            // then rejected.
            _eventFacade.PublishAndForget(
                new AddEmailPrimaryButtonClicked(),
                default);

            // The finally block turns the spinner off again on the early returns below as well as
            // on exceptions.
            ShowButtonSpinner = true;

            try
            {
                if (!ValidateInput())
                {
                    return;
                }

                // Validation reads the untrimmed Email property, while only the trimmed text is
                // sent to the manager.
                DarkWebMonitorSubscriptionActionResult apiCallResult =
                    await _darkWebMonitorManager.CreateAdditionalSubscription(Email.Trim());

                // A result without a subscription is treated as an API failure. Its error reason
                // picks the message, and no verify popup is requested.
                if (apiCallResult.Subscription is null)
                {
                    ShowErrorMessage(in apiCallResult);
                    return;
                }

                await _eventFacade.PublishAsync(
                    new ShowVerifyEmailPopup(apiCallResult.Subscription),
                    default);
            }
            catch (Exception exception)
            {
                // Exceptions from validation, the manager call or publishing all end here and
                // replace the field error with the generic text.
                _logger.LogError(exception, "Failed to add email to Dark Web Monitor");
                EmailValidationError = TranslationKeys.DarkWebMonitorGenericError.GetValue();
            }
            finally
            {
                ShowButtonSpinner = false;
            }
        }

        private void ShowErrorMessage(in DarkWebMonitorSubscriptionActionResult apiCallResult)
        {
            string errorMessage;

            // Error.ErrorReason is read without a null check, so this relies on Error being filled
            // whenever Subscription is null. Three reasons share the bad-format text, and any
            // reason not listed falls to the generic error.
            switch (apiCallResult.Error.ErrorReason)
            {
                case DarkWebMonitorSubscriptionsApiErrorReason.EmailAlreadyUsedByUser:
                case DarkWebMonitorSubscriptionsApiErrorReason.AddressAlreadyExists:
                case DarkWebMonitorSubscriptionsApiErrorReason.UnknownEmail:
                    errorMessage = TranslationKeys.ErrorBadFormat.GetValue();
                    break;

                case DarkWebMonitorSubscriptionsApiErrorReason.SubscriptionNotFound:
                    errorMessage = TranslationKeys.DarkWebMonitorSubscriptionNotFound.GetValue();
                    break;

                case DarkWebMonitorSubscriptionsApiErrorReason.ServiceNotAvailableInCountry:
                    errorMessage = TranslationKeys.DarkWebMonitorUnavailable.GetValue();
                    break;

                default:
                    errorMessage = TranslationKeys.DarkWebMonitorGenericError.GetValue();
                    break;
            }

            EmailValidationError = errorMessage;
        }

        public void OnEmailChanged()
        {
            ClearValidationErrors();
        }

        private bool ValidateInput()
        {
            // Clearing first keeps a leftover error from an earlier attempt from surviving a
            // now-valid address.
            ClearValidationErrors();

            var validator = new Validator(
                new EmailValidationRule(() => Email, TranslationKeys.ErrorBadFormat.GetValue()));

            var errors = Validate(validator);

            if (errors.Any())
            {
                // Only one message is shown. GetFirstError receives the bad-format text as its
                // fallback.
                EmailValidationError = GetFirstError(errors, TranslationKeys.ErrorBadFormat.GetValue());
            }

            return !errors.Any();
        }

        private void ClearValidationErrors()
        {
            // When no message is shown, ClearErrors on the base screen is skipped too, so the two
            // are only reset together.
            if (EmailValidationError.IsNullOrEmpty())
            {
                return;
            }

            EmailValidationError = string.Empty;
            ClearErrors();
        }
    }
}
