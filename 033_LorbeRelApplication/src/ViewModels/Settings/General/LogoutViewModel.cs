/*
 * Drives the logout action in general settings and shows the current user's name. The name is
 * refreshed on activation and on user or user-status change callbacks. When nobody is logged in,
 * an empty UserViewModel is used. LogoutCommand runs Logout, which may ask for confirmation when
 * the internet kill switch is in full mode and logs out straight away when no VPN connection is
 * active. Otherwise it shows an exit-node routing dialog or a VPN-connected dialog. A yes
 * navigates to loading, requests a disconnect, may switch internet access on through leak
 * blocking, and then raises the logout notification and request.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.FendaTo.BridaLia;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using LorbeRel.Core.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Extensions;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Requests;
using LorbeRel.Application.Commands;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.MessageBoxes;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Messages.Settings;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.Login;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Resources;
using LorbeRel.Core.Interfaces.Startup;

namespace LorbeRel.Application.ViewModels.Settings.General;

public class LogoutViewModel : Screen, IOnUserChange, IOnUserStatusChange
{
    /// <summary>
    /// Starts as an empty UserViewModel, so the binding has a value before activation fills it in.
    /// </summary>
    private UserViewModel _currentUserViewModel = new();

    private const string LogoutUserJourneyEventName = "SettingsLogoutClicked";

    private readonly IKillSwitchSettingsManager _killSwitchSettingsManager;
    private readonly IMessageBoxesHandler _messageBoxesHandler;
    private readonly IMessagingBus _messagingBus;
    private readonly ICurrentUser _currentUser;
    private readonly IEventFacade _eventFacade;
    private readonly IVpnConnectionStateService _vpnConnectionStateService;
    private readonly INavigator _navigator;
    private readonly ILogger<LogoutViewModel> _logger;

    public LogoutViewModel(
        IKillSwitchSettingsManager killSwitchSettingsManager,
        IMessageBoxesHandler messageBoxesHandler,
        IMessagingBus messagingBus,
        ICurrentUser currentUser,
        IEventFacade eventFacade,
        IVpnConnectionStateService vpnConnectionStateService,
        INavigator navigator,
        ICommandFactory commandFactory,
        ILogger<LogoutViewModel> logger)
    {
        _killSwitchSettingsManager = killSwitchSettingsManager;
        _messageBoxesHandler = messageBoxesHandler;
        _messagingBus = messagingBus;
        _currentUser = currentUser;
        _eventFacade = eventFacade;
        _vpnConnectionStateService = vpnConnectionStateService;
        _navigator = navigator;
        _logger = logger;
        // The command factory wraps Logout, so the command's CancellationToken is the one Logout
        // receives.
        LogoutCommand = commandFactory.Create(nameof(LogoutCommand), Logout);
    }

    public UserViewModel CurrentUserViewModel
    {
        get => _currentUserViewModel;
        set
        {
            if (Equals(_currentUserViewModel, value))
            {
                return;
            }

            _currentUserViewModel = value;
            NotifyOfPropertyChange();
        }
    }

    public IAsyncRelayCommand LogoutCommand { get; }

    /// <summary>
    /// A status change is handled exactly like a user change: the displayed name is rebuilt.
    /// </summary>
    public Task OnUserStatusChanged(User user, CancellationToken token)
    {
        return OnUserChanged(user, token);
    }

    public Task OnUserChanged(User user, CancellationToken token)
    {
        SetUsername();
        return Task.CompletedTask;
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        SetUsername();
        await base.OnActivateAsync(cancellationToken);
    }

    private void SetUsername()
    {
        // Builds a new UserViewModel from the current user when logged in, otherwise an empty one.
        CurrentUserViewModel = _currentUser.IsLoggedIn() ? new UserViewModel(_currentUser) : new UserViewModel();
    }

    /// <summary>
    /// The logout attempt notification is raised before any dialog, so it goes out even if the user
    /// then cancels.
    /// </summary>
    private async Task Logout(CancellationToken ct)
    {
        _logger.LogUserJourneyEvent(LogoutUserJourneyEventName);
        await _messagingBus.RaiseEvent(new LogoutAttemptNotification(LogoutSource.Ui));

        // The extra dialog appears only when the kill switch is both enabled and in full mode.
        // Cancelling or dismissing it ends the logout. Confirming it can still lead to a second
        // dialog below if the VPN is active.
        if (_killSwitchSettingsManager.IsInternetKillSwitchEnabled()
            && _killSwitchSettingsManager.IsInternetKillSwitchInFullMode()
            && !await ConfirmLogoutWhileKillSwitchFullModeEnabledDialog())
        {
            return;
        }

        // With no active VPN connection, logout runs immediately, without the loading screen,
        // disconnect request or internet-access step.
        if (!_vpnConnectionStateService.IsActive)
        {
            await ExecuteLogout();
            return;
        }

        // confirmed can be null when the dialog is dismissed. ContinueConfirmedLogout treats null
        // the same as a no.
        bool? confirmed = await ConfirmLogout();
        await ContinueConfirmedLogout(confirmed);
    }

    private async Task<bool?> ConfirmLogout()
    {
        // A missing ActiveServer counts as not an exit node and falls through to the regular VPN
        // dialog. Note that the routing path skips DisableKillSwitchToggleDuringNextLogin.
        if (_vpnConnectionStateService.ActiveServer?.ServerConnectRelatedInfo.IsExitNode ?? false)
        {
            return await ConfirmLogoutWhileRoutingEnabledDialog();
        }

        bool? confirmed = await ConfirmLogoutWhileConnectedToVpnDialog();
        DisableKillSwitchToggleDuringNextLogin(confirmed);
        return confirmed;
    }

    private async Task ContinueConfirmedLogout(bool? confirmed)
    {
        // Only an explicit true proceeds. False and null both leave the user logged in.
        if (confirmed is true)
        {
            try
            {
                // The order is loading screen, then a fire-and-forget disconnect request, then the
                // internet-access step, then the logout events. Any exception in these steps is
                // logged and not rethrown.
                await _navigator.NavigateToLoading();

                _eventFacade.PublishAndForget(new LegacyDisconnectRequested(new DisconnectAnalyticsData { Origin = DisconnectOrigin.LoggedOut }));

                await EnsureInternetAccessIsEnabled();
                await ExecuteLogout();
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Logout sequence has encountered an error");
            }
        }
    }

    private void DisableKillSwitchToggleDuringNextLogin(bool? confirmed)
    {
        // Publishes only for a confirmed logout with the kill switch enabled and not in full mode.
        // For example, confirmed with the kill switch enabled in full mode publishes nothing.
        if (!confirmed.GetValueOrDefault()
            || !_killSwitchSettingsManager.IsInternetKillSwitchEnabled()
            || _killSwitchSettingsManager.IsInternetKillSwitchInFullMode())
        {
            return;
        }

        _eventFacade.PublishAndForget(new LogoutWithKillSwitchLiteInitiated(), CancellationToken.None);
    }

    private async Task EnsureInternetAccessIsEnabled()
    {
        // When the kill switch is enabled nothing is toggled. ToggleInternetUsingLeakBlock(true)
        // runs only when it is not enabled.
        if (_killSwitchSettingsManager.IsInternetKillSwitchEnabled())
        {
            return;
        }

        await _killSwitchSettingsManager.ToggleInternetUsingLeakBlock(true);
    }

    private async Task ExecuteLogout()
    {
        // The bus notification is awaited before the logout request is published, so listeners on
        // the bus hear of the logout first.
        await _messagingBus.RaiseEvent(new LogoutNotification(LogoutSource.Ui));
        await _eventFacade.PublishAsync(new LogoutRequested(LogoutOrigin.LoggedOutUser));
    }

    private async Task<bool> ConfirmLogoutWhileKillSwitchFullModeEnabledDialog()
    {
        // A null result from the dialog becomes false, so dismissing it counts as a cancel.
        return await _messageBoxesHandler.ShowYesCancelDialog(
            TranslationKeys.YouHaveFullModeThreatProtectionPolicyEnabledTitle.GetEnumValue(),
            TranslationKeys.LogOutConfirmationMessage.GetEnumValue(),
            TranslationKeys.LogOutLabel.GetEnumValue(),
            TranslationKeys.CommonCancel.GetEnumValue()) ?? false;
    }

    private Task<bool?> ConfirmLogoutWhileConnectedToVpnDialog()
    {
        return _messageBoxesHandler.ShowYesCancelDialog(
            TranslationKeys.LogOutWhileVpnConnectedTitle.GetEnumValue(),
            TranslationKeys.DisconnectFromServer.GetEnumValue(),
            TranslationKeys.LogOutLabel.GetEnumValue(),
            TranslationKeys.CommonCancel.GetEnumValue());
    }

    private Task<bool?> ConfirmLogoutWhileRoutingEnabledDialog()
    {
        return _messageBoxesHandler.ShowYesCancelDialog(
            TranslationKeys.MistypeDialogLogOutRoutingEnabledTitle.GetEnumValue(),
            TranslationKeys.MistypeDialogLogOutRoutingEnabledMessage.GetEnumValue(),
            TranslationKeys.LogOutLabel.GetEnumValue(),
            TranslationKeys.CommonCancel.GetEnumValue());
    }
}
