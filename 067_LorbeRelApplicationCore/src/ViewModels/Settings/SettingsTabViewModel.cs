/*
 * Settings navigator whose working members handle logout, opening the help center, and resetting
 * the settings-window session id on deactivation. Logout raises an attempt notification, asks for
 * confirmation when the internet kill switch is on, then either logs out at once or, with an
 * active VPN connection, asks again and disconnects before logging out. SelectedIndex passes
 * selection changes to an analytics hook. Activation runs the tab update, the base activation and
 * the faulty-tab check in that order, each awaited before the next.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.ViewModels.Shell;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.Events;
using LorbeRel.Core.Interfaces.MessageBoxes;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.UiStates;
using LorbeRel.Core.Messages.Settings;
using LorbeRel.Core.Messages.Shell;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.Login;
using LorbeRel.Core.Models.Notifications.Other;
using LorbeRel.Core.Models.Notifications.ThreatProtection;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Resources;
using LorbeRel.Shared;
using LorbeRel.EventFacade.Infrastructure;

namespace LorbeRel.Application.Core.ViewModels.Settings;

[Obsolete("WVPN-4129 Not used anymore")]
public class SettingsTabViewModel : SettingsNavigator
{
    private readonly IUiVpnConnection _vpnConnection;
    private readonly IMessageBoxesHandler _messageBoxesHandler;
    private readonly IEventFacade _eventFacade;
    private readonly IMessagingBus _messagingBus;
    private readonly IRemoteConfigSettingsManager _settingsManager;
    private readonly IKillSwitchSettingsManager _killSwitchSettingsManager;
    private readonly IEventSessionIdProvider _eventSessionIdProvider;
    private int _selectedIndex;
    /// <summary>
    /// When non-blank, SelectedIndex reports analytics even if the assigned index equals the
    /// current one.
    /// </summary>
    private string? _deeplinkActionPerformed;

    public SettingsTabViewModel(IUiVpnConnection vpnConnection, IMessageBoxesHandler messageBoxesHandler, IEventFacade eventFacade,
        IMessagingBus messagingBus, IRemoteConfigSettingsManager settingsManager, IKillSwitchSettingsManager killSwitchSettingsManager,
        IEventSessionIdProvider eventSessionIdProvider)
    {
        _vpnConnection = vpnConnection;
        _messageBoxesHandler = messageBoxesHandler;
        _eventFacade = eventFacade;
        _messagingBus = messagingBus;
        _settingsManager = settingsManager;
        _killSwitchSettingsManager = killSwitchSettingsManager;
        _eventSessionIdProvider = eventSessionIdProvider;
        _eventFacade = eventFacade;
    }

    private async Task UpdateMainScreenTabs()
    {

    }

    public int SelectedIndex
    {
        get => _selectedIndex;
        set
        {
            // Set runs first and always stores the value. Analytics are sent on a real change, or
            // on any assignment while a deeplink action is recorded. For example, assigning 2 when
            // the index is already 2 sends nothing unless _deeplinkActionPerformed holds text.
            if (Set(ref _selectedIndex, value) || !_deeplinkActionPerformed.IsNullOrWhiteSpace())
            {
                SendSelectionChangeAnalytics(value);
            }
        }
    }

    public override async Task HandleAsync(OpenSettingsMessage message, CancellationToken cancellationToken)
    {

    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        await UpdateMainScreenTabs();
        await base.OnActivateAsync(cancellationToken);
        await CheckIfTabsAreFaulty();
    }

    public async Task CheckIfTabsAreFaulty()
    {

    }

    public async Task Logout()
    {
        // The logout attempt notification goes out before any dialog, so it is sent even if the
        // user later cancels.
        await _messagingBus.RaiseEvent(new LogoutAttemptNotification(LogoutSource.MyAccount));

        // With the kill switch on, the user must confirm first. Proceed and cancel are each
        // published as an event. Any result other than true counts as cancel and ends the logout
        // before the VPN check.
        if (_killSwitchSettingsManager.IsInternetKillSwitchEnabled())
        {
            var logoutMessageResult = await _messageBoxesHandler.ShowYesCancelDialog(
                TranslationKeys.Logout_KillSwitchOn_Title.GetValue(), 
                TranslationKeys.Logout_KillSwitchOn_Text.GetValue(),
                TranslationKeys.CommonLogOut.GetValue(),
                TranslationKeys.CommonCancel.GetValue());

            if (logoutMessageResult == true)
            {
                _eventFacade.Publish(new LogoutWithKillSwitchOnProceedClicked()).SafeIgnore();
            }
            else
            {
                _eventFacade.Publish(new LogoutWithKillSwitchOnCancelClicked()).SafeIgnore();
                return;
            }
        }

        // With no active connection there is nothing to disconnect, so logout goes ahead without
        // another prompt. For example, with the kill switch off and the VPN inactive, no dialog is
        // shown at all.
        if (!_vpnConnection.IsActive())
        {
            await ExecuteLogout();
            return;
        }

        var messageResult = await _messageBoxesHandler.ShowYesCancelDialog(
            TranslationKeys.Logout_MessageBox_Title.GetValue(), 
            TranslationKeys.Logout_MessageBox_LogOutAndDisconnect_Description.GetValue(),
            TranslationKeys.CommonLogOut.GetValue(),
            TranslationKeys.CommonCancel.GetValue());
        // Disconnect is awaited before the logout notifications go out. Cancelling here leaves the
        // user logged in and connected, and no event is published.
        if (messageResult == true)
        {
            await _vpnConnection.Disconnect();
            await ExecuteLogout();
        }
    }

    private async Task ExecuteLogout()
    {
        // The bus notification is raised before the UI-thread logout message is published.
        await _messagingBus.RaiseEvent(new LogoutNotification(LogoutSource.MyAccount));
        await _eventFacade.PublishOnUIThreadAsync(new LogoutClickedMessage());
    }

    public async Task OpenHelpCenter()
    {
        // The opened event is published before the support URL is fetched, so it is still sent if
        // that fetch fails.
        _eventFacade.Publish(new HelpCenterOpened()).SafeIgnore();
        var helpCenterUrl = await _settingsManager.GetSupportUrl();
        await _eventFacade.PublishOnUIThreadAsync(new ShowBrowserMessage(helpCenterUrl));
    }

    private void SendSelectionChangeAnalytics(int index)
    {

    }

    protected override Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
    {
        // Runs on every deactivation, whether or not the screen is closing, and before the base
        // deactivation.
        _eventSessionIdProvider.ResetSessionIdSource(EventSessionIdSource.SettingsWindow);

        return base.OnDeactivateAsync(close, cancellationToken);
    }

    protected override async Task GoToSettingsPage(SettingType targetSetting, CancellationToken cancellationToken = default)
    {

    }
}
