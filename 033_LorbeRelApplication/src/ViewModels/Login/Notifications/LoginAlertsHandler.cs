/*
 * Turns queued authentication errors into timed error toasts. SubscribeToErrors first handles one
 * error that is already waiting, then listens for AuthenticationErrorOccurred events. Each pass
 * takes the latest error from the shared errors repository and, unless the network is being
 * polled, picks heading and subheading translations by error type and API result. For some results
 * it also fetches a support-centre URL from remote settings to add a "learn more" link.
 * UnsubscribeToErrors removes the listener and empties the repository. Each toast's close handler
 * asks the notification manager for its next item.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.UI.Aurora.Controls.Notifications;
using LorbeRel.Application.Commands;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Application.UIServices.ErrorsRepository;
using LorbeRel.Application.UIServices.Login;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Resources;
using LorbeRel.Core.Interfaces.Application;
using ApiResultType = LorbeRel.Core.Models.Authentication.ApiResultType;

namespace LorbeRel.Application.ViewModels.Login.Notifications;

public class LoginAlertsHandler : ILoginAlertsHandler
{
    private readonly INotificationManager _notificationManager;
    private readonly IAuthenticationErrorsRepository _authenticationErrorsRepository;
    private readonly ILoginNetworkStateHandler _loginNetworkStateHandler;
    private readonly IEventFacade _eventFacade;
    private readonly IBrowser _browser;
    private readonly ICommandFactory _commandFactory;
    private readonly IRemoteConfigSettingsManager _settingsManager;
    private readonly ILoginTroubleshootingModalPresenter _loginTroubleshootingModalPresenter;
    private readonly IOptionsMonitor<LoginFeatureConfig> _loginFeatureConfig;

    public LoginAlertsHandler(INotificationManager notificationManager,
        IAuthenticationErrorsRepository authenticationErrorsRepository,
        ILoginNetworkStateHandler loginNetworkStateHandler,
        IEventFacade eventFacade,
        IBrowser browser,
        ICommandFactory commandFactory,
        IRemoteConfigSettingsManager settingsManager,
        ILoginTroubleshootingModalPresenter loginTroubleshootingModalPresenter,
        IOptionsMonitor<LoginFeatureConfig> loginFeatureConfig)
    {
        _notificationManager = notificationManager;
        _authenticationErrorsRepository = authenticationErrorsRepository;
        _loginNetworkStateHandler = loginNetworkStateHandler;
        _eventFacade = eventFacade;
        _browser = browser;
        _commandFactory = commandFactory;
        _settingsManager = settingsManager;
        _loginTroubleshootingModalPresenter = loginTroubleshootingModalPresenter;
        _loginFeatureConfig = loginFeatureConfig;
    }

    /// <summary>
    /// The direct call shows an error recorded before this subscription existed. Each call dequeues
    /// at most one error, so any older queued errors are not shown here.
    /// </summary>
    public async Task SubscribeToErrors()
    {
        await HandleErrors();
        _eventFacade.Subscribe<AuthenticationErrorOccurred>(HandleErrors);
    }

    /// <summary>
    /// The listener is removed before Clear, and Clear discards the queued errors, so a later
    /// SubscribeToErrors does not show them. The work is synchronous, so a completed task is
    /// returned.
    /// </summary>
    public Task UnsubscribeToErrors()
    {
        _eventFacade.Unsubscribe<AuthenticationErrorOccurred>(HandleErrors);
        _authenticationErrorsRepository.Clear();
        return Task.CompletedTask;
    }

    public Task ShowPendingErrors() => _notificationManager.ShowNext();

    /// <summary>
    /// Adapts the event-handler signature. The event payload and token are ignored because the
    /// error is read from the repository.
    /// </summary>
    private async Task HandleErrors(AuthenticationErrorOccurred raised, CancellationToken token) => await HandleErrors();

    private async Task HandleErrors()
    {
        // The error is dequeued before the polling check. If the network is being polled, the
        // error is consumed without being shown. A null result means the queue was empty.
        var error = _authenticationErrorsRepository.DequeueLastError();
        if (error is null || _loginNetworkStateHandler.IsPollingForNetwork)
        {
            return;
        }

        // Error types not listed here fall through and show nothing.
        switch (error.ErrorType)
        {
            case AuthenticationErrorType.LoginError:
                await ShowLoginApiError(error.ApiResult);
                break;
            case AuthenticationErrorType.RegisterError:
                await ShowRegisterApiError(error.ApiResult);
                break;
            case AuthenticationErrorType.LoginScreenError:
                await ShowSessionExpiredError();
                break;
            case AuthenticationErrorType.DeepLinkLoginError:
                await ShowGenericError();
                break;
        }
    }

    /// <summary>
    /// Used for deep-link login failures. It pairs the generic heading with the cancelled text and
    /// has no link.
    /// </summary>
    private async Task ShowGenericError() =>
        await ShowErrorNotification(TranslationKeys.ErrorGeneric.GetEnumValue(),
                                    TranslationKeys.ProvideCancelled.GetEnumValue());

    private async Task ShowSessionExpiredError() =>
        await ShowErrorNotification(TranslationKeys.SessionExpiredDefaultToastHeading.GetEnumValue(),
                                    TranslationKeys.SessionExpiredDefaultToastSubheading.GetEnumValue());

    /// <summary>
    /// The flag is read from CurrentValue on every call, so a config reload switches between the
    /// two branches without a restart. The troubleshooting branch ignores the result type.
    /// </summary>
    private async Task ShowLoginApiError(ApiResultType resultType)
    {
        if (_loginFeatureConfig.CurrentValue.IsLoginTroubleShootingEnabled)
        {
            await ShowNewLoginApiError();
        }
        else
        {
            await ShowOldLoginApiError(resultType);
        }
    }

    /// <summary>
    /// Network and already-logged-in results get fixed texts with no link. Every other result, for
    /// example an unknown or server failure, gets the login-issues text and a "learn more" link to
    /// the login-issues support URL.
    /// </summary>
    private async Task ShowOldLoginApiError(ApiResultType resultType)
    {
        switch (resultType)
        {
            case ApiResultType.NetworkError:
                await ShowErrorNotification(TranslationKeys.ErrorGeneric.GetEnumValue(),
                                            TranslationKeys.PleaseCheckConnecionAndRetry.GetEnumValue());
                break;
            case ApiResultType.AlreadyLoggedIn:
                await ShowErrorNotification(TranslationKeys.TwoFactorAlreadyLoggedInHeading.GetEnumValue(),
                                            TranslationKeys.TwoFactorAlreadyLoggedInSubheading.GetEnumValue());
                break;
            default:
                var headerKey = TranslationKeys.AteLoginIssuesHeading.GetEnumValue();
                var textMessage = TranslationKeys.AteLoginIssuesSubheading.GetEnumValue();
                var linkText = TranslationKeys.CommonLearnMore.GetEnumValue();
                var url = await _settingsManager.GetSupportCenterLogInIssuesUrl();
                await ShowErrorNotification(headerKey, textMessage, linkText, url);
                break;
        }
    }

    private async Task ShowNewLoginApiError()
    {
        // When the troubleshooting modal is already open, no toast is shown. The error was already
        // dequeued, so it is dropped.
        if (_loginTroubleshootingModalPresenter.IsModalOpen())
        {
            return;
        }

        var headerKey = TranslationKeys.AteLoginIssuesHeading.GetEnumValue();
        var textMessage = TranslationKeys.AteNewLoginIssuesSubheading.GetEnumValue();
        var linkText = TranslationKeys.CommonLearnMore.GetEnumValue();
        var url = await _settingsManager.GetSupportCenterLogInIssuesUrl();
        await ShowErrorNotification(headerKey, textMessage, linkText, url);
    }

    /// <summary>
    /// Network failures get a link-less sign-up message. Any other result uses the sign-up heading
    /// with the login-issues subheading and the can't-sign-up support URL.
    /// </summary>
    private async Task ShowRegisterApiError(ApiResultType resultType)
    {
        if (resultType == ApiResultType.NetworkError)
        {
            await ShowErrorNotification(TranslationKeys.SignUpHasFailed.GetEnumValue(),
                                        TranslationKeys.PleaseCheckConnecionAndRetry.GetEnumValue());
        }
        else
        {
            var headerKey = TranslationKeys.AteSignUpIssuesHeading.GetEnumValue();
            var textMessage = TranslationKeys.AteLoginIssuesSubheading.GetEnumValue();
            var linkText = TranslationKeys.CommonLearnMore.GetEnumValue();
            var url = await _settingsManager.GetSupportCenterCantSignUpUrl();
            await ShowErrorNotification(headerKey, textMessage, linkText, url);
        }
    }

    /// <summary>
    /// Empty link text and URL are the defaults for toasts that carry no link. Each toast expires
    /// after 8 seconds in the area named "ErrorNotificationArea". Closing it calls ShowNext, so
    /// queued notifications follow one after another.
    /// </summary>
    private async Task ShowErrorNotification(string heading, string subHeading, string linkText = "", string linkUrl = "") =>
        await _notificationManager.Show(new ErrorNotificationAreaMessage
        {
            Content = new ErrorNotificationViewModel(_browser, _commandFactory, heading, subHeading, linkText, linkUrl),
            ExpirationTime = TimeSpan.FromSeconds(8),
            AreaName = "ErrorNotificationArea",
            OnClose = async () => await _notificationManager.ShowNext()
        });
}
