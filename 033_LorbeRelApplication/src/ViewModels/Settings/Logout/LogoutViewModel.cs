/*
 * Runs the logout that starts from settings and shows the logged-in user. Logout first records the
 * click and raises a logout attempt. With the internet kill switch on in full mode, the user must
 * confirm a warning. With no active VPN the logout runs at once. Otherwise the user confirms a
 * warning that depends on whether the active server is an exit node, and a yes disconnects, turns
 * internet access back on if needed and then logs out. The user view is refreshed after login
 * success, after a start with a logged-in user, and after a user change.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Application.Extensions;
using LorbeRel.Application.UIServices.Navigation;
using LorbeRel.Application.ViewModels;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.MessageBoxes;
using LorbeRel.Core.Interfaces.MessageQueue;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Messages.Settings;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.Settings;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Notifications.Login;
using LorbeRel.Core.Models.Notifications.Other;
using LorbeRel.Resources;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using LorbeRel.Core.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Shared;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Interfaces.Startup;

namespace LorbeRel.Application.ViewModels.Settings.Logout;

public class LogoutViewModel : Screen,
    IHandleMessage<LoginFlowSuccessNotification>,
    LorbeRel.Core.Interfaces.Messaging.IEventHandler<ApplicationSuccessfullyStartedWithUserLoggedIn>,
    BrareVan.Communication.InProcess.IEventHandler<ApplicationSuccessfullyStartedWithUserLoggedIn>,
    MediatR.INotificationHandler<ApplicationSuccessfullyStartedWithUserLoggedIn>,
    IOnUserChange,
    IAppEvent
{
    private readonly INavigationService _navigationService;
    private readonly IVpnConnectionController _vpnConnection;
    private readonly IKillSwitchSettingsManager _killSwitchSettingsManager;
    private readonly IMessageBoxesHandler _messageBoxesHandler;
    private readonly IMessagingBus _messagingBus;
    private readonly ICurrentUser _currentUser;
    private readonly LorbeRel.Core.Interfaces.IEventFacade _eventFacade;
    private readonly IVpnConnectionStateService _vpnConnectionStateService;
    private readonly ILogger<LogoutViewModel> _logger;
    private UserViewModel _currentUserViewModel;

    public LogoutViewModel(
        IVpnConnectionController vpnConnection,
        IKillSwitchSettingsManager killSwitchSettingsManager,
        IMessageBoxesHandler messageBoxesHandler,
        IMessagingBus messagingBus,
        ICurrentUser currentUser,
        LorbeRel.Core.Interfaces.IEventFacade eventFacade,
        IVpnConnectionStateService vpnConnectionStateService,
        INavigationService navigationService,
        ILogger<LogoutViewModel> logger)
    {
        _vpnConnection = vpnConnection;
        _killSwitchSettingsManager = killSwitchSettingsManager;
        _messageBoxesHandler = messageBoxesHandler;
        _messagingBus = messagingBus;
        _currentUser = currentUser;
        _eventFacade = eventFacade;
        _vpnConnectionStateService = vpnConnectionStateService;
        _navigationService = navigationService;
        _logger = logger;
    }

    public UserViewModel CurrentUserViewModel
    {
        get => _currentUserViewModel;
        private set
        {
            if (Equals(_currentUserViewModel, value))
            {
                return;
            }

            Set(ref _currentUserViewModel, value);
            NotifyOfPropertyChange();
        }
    }

    public Task Handle(ApplicationSuccessfullyStartedWithUserLoggedIn notification, CancellationToken token) => SetUsername();

    /// <summary>
    /// Only a non-null notification whose action is Login refreshes the user. Any other action, or
    /// null, finishes with nothing done.
    /// </summary>
    public Task Handle(LoginFlowSuccessNotification? notification)
    {
        if (notification is not null and { LoginAction: LoginAction.Login })
        {
            return SetUsername();
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// When no user is logged in, the earlier CurrentUserViewModel is left in place and is not
    /// cleared.
    /// </summary>
    private Task SetUsername()
    {
        if (_currentUser.IsLoggedIn())
        {
            CurrentUserViewModel = new UserViewModel(_currentUser);
        }

        return Task.CompletedTask;
    }

    public async Task Logout()
    {
        // The click event is fire-and-forget, and its failures are ignored, so it never delays or
        // stops the logout.
        _ = _eventFacade.Publish(new SettingsLogoutClicked()).SafeIgnore();
        await _messagingBus.RaiseEvent(new LogoutAttemptNotification(LogoutSource.User));

        // When the internet kill switch is on in full mode, anything other than an explicit yes,
        // including a dismissed dialog returning null, cancels the logout. The logout
        // attempt notification above has already been raised by then.
        if (_killSwitchSettingsManager.IsInternetKillSwitchEnabled() &&
            _killSwitchSettingsManager.IsInternetKillSwitchInFullMode() && await _messageBoxesHandler.ShowYesCancelDialog(
                TranslationKeys.Notice.GetValue(),
                TranslationKeys.LogoutWarningKillSwitchLite.GetValue(),
                TranslationKeys.ButtonProceedText.GetValue(),
                TranslationKeys.ButtonCancel.GetValue()) is not true)
        {
            return;
        }

        // Without an active VPN connection no confirmation is asked and no disconnect happens, so
        // the logout runs directly.
        if (!_vpnConnectionStateService.IsActive)
        {
            await ExecuteLogout();
            return;
        }

        var confirmed = await ConfirmLogout();
        await ContinueConfirmedLogout(confirmed);
    }

    private async Task<bool?> ConfirmLogout()
    {
        bool? confirmed;
        // An active server marked as an exit node gets the meshnet warning. Any other case,
        // including no active server, gets the connecting warning and may publish the kill switch
        // lite event.
        if (_vpnConnectionStateService.ActiveServer is not null && _vpnConnectionStateService.ActiveServer.ServerConnectRelatedInfo.IsExitNode)
        {
            confirmed = await _messageBoxesHandler.ShowYesCancelDialog(
                TranslationKeys.LogoutWarningMeshnetTitle.GetValue(),
                TranslationKeys.LogoutWarningMeshnetBody.GetValue(),
                TranslationKeys.ButtonProceedText.GetValue(),
                TranslationKeys.ButtonCancel.GetValue());
        }
        else
        {
            confirmed = await _messageBoxesHandler.ShowYesCancelDialog(
                TranslationKeys.LogoutWarningConnecting.GetValue(),
                TranslationKeys.Disconnect.GetValue(),
                TranslationKeys.ButtonProceedText.GetValue(),
                TranslationKeys.ButtonCancel.GetValue());

            // This runs only on the non-exit-node path, so an exit node logout never publishes
            // LogoutWithKillSwitchLiteInitiated.
            DisableKillSwitchToggleDuringLogin(confirmed);
        }

        return confirmed;
    }

    private async Task ContinueConfirmedLogout(bool? confirmed)
    {
        try 
        {
            // Only an explicit true continues. False or null (a dismissed dialog) ends the logout
            // quietly.
            if (confirmed.HasValue && confirmed.Value)
            {
                // The steps run in order: show the loading screen, disconnect, restore internet
                // access, then log out. An exception in any step skips the steps after it.
                await _navigationService.NavigateToLoadingScreen();
                await _vpnConnection.Disconnect(new DisconnectAnalyticsData
                {
                    Origin = LorbeRel.Core.Models.UiStates.DisconnectOrigin.UserInitiated
                });
                await EnsureInternetAccessIsEnabled();
                await ExecuteLogout();
            }
        }
        catch (Exception e) 
        {
            // The error is logged and not rethrown, so callers of Logout never see a failure from
            // this sequence.
            _logger.LogError(e, "Logout sequence has encountered an error");
        }
    }

    private void DisableKillSwitchToggleDuringLogin(bool? confirmed)
    {
        // The event is published only for a confirmed logout while the internet kill switch is on
        // but not in full mode.
        if (confirmed.HasValue &&
            confirmed.Value &&
            _killSwitchSettingsManager.IsInternetKillSwitchEnabled() &&
            !_killSwitchSettingsManager.IsInternetKillSwitchInFullMode())
        {
            // This cast needs the injected facade to also implement the BrareVan event facade
            // interface, or it throws.
            _ = ((BrareVan.Communication.InProcess.IEventFacade)_eventFacade).PublishAsync(new LogoutWithKillSwitchLiteInitiated()).SafeIgnore();
        }
    }

    private async Task EnsureInternetAccessIsEnabled()
    {
        // Leak-block internet access is switched on only when the internet kill switch is off.
        // When it is on, nothing is changed here.
        if (!_killSwitchSettingsManager.IsInternetKillSwitchEnabled())
        {
            await _killSwitchSettingsManager.ToggleInternetUsingLeakBlock(true);
        }
    }

    private async Task ExecuteLogout()
    {
        // The bus notification is raised first and awaited, and LogoutRequested is published after
        // it.
        await _messagingBus.RaiseEvent(new LogoutNotification(LogoutSource.User));
        await ((BrareVan.Communication.InProcess.IEventFacade)_eventFacade).PublishAsync(new LogoutRequested(LogoutOrigin.AppSettingsLogout));
    }

    public async Task OnUserChanged(User user, CancellationToken token)
    {
        await SetUsername();
    }
}
