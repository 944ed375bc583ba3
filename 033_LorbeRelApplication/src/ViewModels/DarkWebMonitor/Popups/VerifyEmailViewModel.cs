/*
 * Backs a popup where the user types a six-digit code to verify an extra email address on a dark
 * web monitor subscription. Each edit to Code clears the error and recomputes CanContinue.
 * Continue sends the trimmed code to the manager, then closes on success or maps the failure
 * reason to a message. Resend asks the manager to create the subscription again, closes this popup
 * and, if the user accepts a confirmation, publishes a message to open a new popup. The flag
 * properties notify only when their value changes.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using LorbeRel.Application.UIServices.DarkWebMonitor.Messages;
using LorbeRel.Application.UIServices.Navigation.Dialog;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Interfaces;
using LorbeRel.Core.Enums.DarkWebMonitor;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.DarkWebMonitor;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.DarkWebMonitor.Popups;
using LorbeRel.Core.Models.DarkWebMonitor;
using LorbeRel.Resources;

namespace LorbeRel.Application.ViewModels.DarkWebMonitor.Popups;

public class VerifyEmailViewModel : Screen
{
    private readonly IDarkWebMonitorManager _darkWebMonitorManager;
    private readonly ILogger<VerifyEmailViewModel> _logger;
    private readonly IDialogService _dialogService;
    private readonly IEventFacade _eventFacade;
    private readonly DarkWebMonitorSubscription _subscription;
    /// <summary>
    /// The exact length a code must have after trimming; ValidateInput rejects any other length.
    /// </summary>
    private const int VerificationCodeDigitCount = 6;
    private string _code;
    private string _validationError;
    private bool _canContinue;
    private bool _isTextBoxEnabled;
    private bool _showPrimaryButtonSpinner;
    private bool _showSecondaryButtonSpinner;
    
    public VerifyEmailViewModel(IDarkWebMonitorManager darkWebMonitorManager,
        ILogger<VerifyEmailViewModel> logger,
        IDialogService dialogService,
        IEventFacade eventFacade,
        DarkWebMonitorSubscription subscription)
    {
        _darkWebMonitorManager = darkWebMonitorManager;
        _logger = logger;
        _dialogService = dialogService;
        _eventFacade = eventFacade;
        _subscription = subscription;
        _code = string.Empty;
        _validationError = string.Empty;
        _isTextBoxEnabled = true;
    }

    public string Code
    {
        get => _code;
        set
        {
            // The ordinal equality check skips revalidation and notification when an identical
            // string is written back.
            if (string.Equals(_code, value, StringComparison.Ordinal)) return;
            _code = value;
            // Runs before the notification, so the error text and CanContinue are already updated
            // when listeners see the new Code.
            OnCodeChanged();
            NotifyOfPropertyChange();
        }
    }

    public string ValidationError
    {
        get => _validationError;
        private set
        {
            if (string.Equals(_validationError, value, StringComparison.Ordinal)) return;
            _validationError = value;
            NotifyOfPropertyChange();
        }
    }

    public bool CanContinue
    {
        get => _canContinue;
        private set
        {
            if (_canContinue == value) return;
            _canContinue = value;
            NotifyOfPropertyChange();
        }
    }

    public bool IsTextBoxEnabled
    {
        get => _isTextBoxEnabled;
        private set
        {
            if (_isTextBoxEnabled == value) return;
            _isTextBoxEnabled = value;
            NotifyOfPropertyChange();
        }
    }

    public string VerifyTextWithEmail =>
        TranslationKeys.VerifyEmailDescription.GetValue(_subscription.Email);

    public bool ShowPrimaryButtonSpinner
    {
        get => _showPrimaryButtonSpinner;
        private set
        {
            if (_showPrimaryButtonSpinner == value) return;
            _showPrimaryButtonSpinner = value;
            NotifyOfPropertyChange();
        }
    }

    public bool ShowSecondaryButtonSpinner
    {
        get => _showSecondaryButtonSpinner;
        private set
        {
            if (_showSecondaryButtonSpinner == value) return;
            _showSecondaryButtonSpinner = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// The click event is published before validation, so it is sent even when the input is
    /// rejected and the manager is never called.
    /// </summary>
    public async Task OnContinueButtonClick()
    {
        _eventFacade.PublishAndForget(new VerifyEmailPrimaryButtonClicked());

        try
        {
            // Validates again before any call, trimming here and again below, so " 123456 " passes
            // and the manager receives "123456".
            if (!ValidateInput(Code.Trim()))
            {
                return;
            }

            // Locks the text box for the request; in this method only ProcessApiErrorResult turns
            // it back on, while success closes the popup.
            ShowPrimaryButtonSpinner = true;
            IsTextBoxEnabled = false;
            var subscriptionResult = await _darkWebMonitorManager
                .UpdateAdditionalSubscription(_subscription.Email, _subscription.Id, Code.Trim());

            if (subscriptionResult.IsSuccessful)
            {
                await TryCloseAsync();
                return;
            }

            // A failed result without an Error passes null, which ProcessApiErrorResult handles
            // like an unlisted reason.
            ProcessApiErrorResult(subscriptionResult.Error?.ErrorReason);
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Failed to verify email with the provided code");
            ValidationError = TranslationKeys.TechnicalErrorTryAgainLabel.GetValue();
        }
        finally
        {
            ShowPrimaryButtonSpinner = false;
        }
    }

    public async Task OnResendButtonClick()
    {
        _eventFacade.PublishAndForget(new VerifyEmailSecondaryButtonClicked());
        ShowSecondaryButtonSpinner = true;
        IsTextBoxEnabled = false;
        try
        {
            var primarySubscriptionResult = await _darkWebMonitorManager
                .CreateAdditionalSubscription(_subscription.Email);
            if (!primarySubscriptionResult.IsSuccessful)
            {
                ValidationError = TranslationKeys.TechnicalErrorTryAgainLabel.GetValue();
                return;
            }

            // The popup closes before the confirmation dialog appears; a new popup for the same
            // subscription is opened through a published message, and the finally block still
            // resets the flags on this closed instance.
            await TryCloseAsync();

            if (await AgreeToEnterCode(_dialogService))
            {
                await _eventFacade.PublishAsync(new ShowVerifyEmailPopup(_subscription));
            }
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Failed to re-send code.");
            ValidationError = TranslationKeys.TechnicalErrorTryAgainLabel.GetValue();
        }
        finally
        {
            // Runs on every path, so the text box is re-enabled and the spinner hidden even after
            // a failed result or an exception.
            IsTextBoxEnabled = true;
            ShowSecondaryButtonSpinner = false;
        }
    }

    /// <summary>
    /// Returns true only when the dialog result is Accept; the secondary button label is empty.
    /// </summary>
    private static async Task<bool> AgreeToEnterCode(IDialogService dialogService)
    {
        return await dialogService.ShowConfirmationDialog(TranslationKeys.EnterCodeMessageTitle.GetValue(),
                   TranslationKeys.EnterCodeMessage.GetValue(), TranslationKeys.ContinueButton.GetValue(),
                   string.Empty)
               == ConfirmationDialogResult.Accept;
    }

    /// <summary>
    /// Clears the previous error on every edit, then sets CanContinue from the same check that
    /// Continue uses.
    /// </summary>
    public void OnCodeChanged()
    {
        ClearValidationErrors();
        CanContinue = ValidateInput(Code.Trim());
    }

    private void ProcessApiErrorResult(DarkWebMonitorSubscriptionsApiErrorReason? errorReason)
    {
        // The inner assignment sets IsTextBoxEnabled, and its value flows to CanContinue. A
        // ConflictException disables both, so the user cannot retry in this popup; any other
        // reason, including null, re-enables both.
        CanContinue = IsTextBoxEnabled = errorReason != DarkWebMonitorSubscriptionsApiErrorReason.ConflictException;
        // Three reasons share the lost-subscription message; unlisted reasons and null fall to the
        // technical error text.
        ValidationError = errorReason switch
        {
            DarkWebMonitorSubscriptionsApiErrorReason.ConflictException =>
                TranslationKeys.DarkWebMonitorConfirmFailed.GetValue(),
            DarkWebMonitorSubscriptionsApiErrorReason.NotFoundException
                or DarkWebMonitorSubscriptionsApiErrorReason.InvalidActionNotAllowed
                or DarkWebMonitorSubscriptionsApiErrorReason.SubscriptionAlreadyVerificated =>
                TranslationKeys.DarkWebMonitorSubscriptionLostMessage.GetValue(),
            DarkWebMonitorSubscriptionsApiErrorReason.LimitOfUnverifiedSubscriptionsAchieved =>
                TranslationKeys.DarkWebMonitorConfirmationRequestFailed.GetValue(),
            _ => TranslationKeys.TechnicalErrorTryAgainLabel.GetValue()
        };
    }

    private void ClearValidationErrors()
    {
        ValidationError = string.Empty;
    }

    /// <summary>
    /// Accepts exactly six characters that char.IsDigit accepts, which includes non-ASCII decimal
    /// digits; "12345" and "12345a" fail, and "123456" passes.
    /// </summary>
    private static bool ValidateInput(string code)
    {
        if (code.Length != VerificationCodeDigitCount)
        {
            return false;
        }

        foreach (var digit in code)
        {
            if (!char.IsDigit(digit))
            {
                return false;
            }
        }

        return true;
    }
}
