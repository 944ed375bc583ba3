/*
 * Runs the logout flow from settings and shows the logged-in user. Logout first raises an attempt
 * notification on the messaging bus. When the internet kill switch is on, it asks for confirmation
 * and publishes one event for each button; cancelling stops the flow there. A disconnected VPN is
 * logged out at once. An active one needs a second confirmation, then the VPN is disconnected and
 * ExecuteLogout runs. ExecuteLogout raises the logout notification on the bus and then publishes
 * the logout message on the UI thread.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.MessageBoxes;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.Startup;
using LorbeRel.Core.Interfaces.UiStates;
using LorbeRel.Core.Messages.Settings;
using LorbeRel.Core.Models.Authentication;
using LorbeRel.Core.Models.Notifications.Login;
using LorbeRel.Shared;
using Keys = LorbeRel.Resources.TranslationKeys;

namespace LorbeRel.Application.Core.ViewModels.Settings.Logout
{
    public class LogoutViewModel : Screen, IOnUserChange
    {
        private readonly IUiVpnConnection _vpnConnection;
        private readonly IKillSwitchSettingsManager _killSwitchSettingsManager;
        private readonly IMessageBoxesHandler _messageBoxesHandler;
        private readonly IMessagingBus _messagingBus;
        private readonly IEventFacade _eventFacade;
        /// <summary>
        /// This is only replaced when a logged-in user arrives, so after a logout it still holds
        /// the previous user.
        /// </summary>
        private UserViewModel _currentUser;

        public LogoutViewModel(
            IUiVpnConnection vpnConnection,
            IKillSwitchSettingsManager killSwitchSettingsManager,
            IMessageBoxesHandler messageBoxesHandler,
            IMessagingBus messagingBus,
            IEventFacade eventFacade)
        {
            _vpnConnection = vpnConnection;
            _killSwitchSettingsManager = killSwitchSettingsManager;
            _messageBoxesHandler = messageBoxesHandler;
            _messagingBus = messagingBus;
            _eventFacade = eventFacade;
        }

        public UserViewModel CurrentUser
        {
            get => _currentUser;
            private set => Set(ref _currentUser, value);
        }

        /// <summary>
        /// There is no await inside, so this finishes synchronously; a user who is not logged in
        /// leaves CurrentUser unchanged.
        /// </summary>
        public async Task OnUserChanged(User user, CancellationToken token)
        {
            if (user.IsLoggedIn())
            {
                CurrentUser = new UserViewModel(user);
            }
        }

        /// <summary>
        /// The logout attempt notification is raised before any confirmation, so it goes out even if
        /// the user cancels.
        /// </summary>
        public async Task Logout()
        {
            await _messagingBus.RaiseEvent(new LogoutAttemptNotification(LogoutSource.Ui));

            if (_killSwitchSettingsManager.IsInternetKillSwitchEnabled())
            {
                var result = await _messageBoxesHandler.ShowYesCancelDialog(
                    Keys.InternetKillSwitch_LogoutMessageBoxText.GetValue(),
                    Keys.General_TitleHint_Confirmation.GetValue(),
                    Keys.MessageBox_Cancel.GetValue(),
                    Keys.MessageBox_Proceed.GetValue(), true);

                // Only an exact true counts as proceed; any other result takes the cancel branch
                // and ends the logout.
                if (result == true)
                {
                    // The publish is not awaited, so the flow continues without waiting for the
                    // event to be handled.
                    _eventFacade.Publish(new LogoutWithKillSwitchOnProceedClicked()).SafeIgnore();
                }
                else
                {
                    _eventFacade.Publish(new LogoutWithKillSwitchOnCancelClicked()).SafeIgnore();
                    return;
                }
            }

            // With no active VPN there is no second dialog, and logout runs right after the
            // kill-switch check.
            if (!_vpnConnection.IsActive())
            {
                await ExecuteLogout();
                return;
            }

            var dialogResult = await _messageBoxesHandler.ShowYesCancelDialog(
                Keys.General_LogoutNotConnectedMessage.GetValue(),
                Keys.General_LogoutLabel.GetValue(),
                Keys.MessageBox_Cancel.GetValue(),
                Keys.MessageBox_Proceed.GetValue(),
                true);

            // A result other than true does nothing here and publishes no cancel event, unlike the
            // kill-switch dialog.
            if (dialogResult == true)
            {
                // The disconnect is awaited first, so the logout notifications go out only after
                // the VPN has been disconnected.
                await _vpnConnection.Disconnect();
                await ExecuteLogout();
            }
        }

        /// <summary>
        /// The bus notification is awaited before the UI-thread message is published, so bus
        /// handlers see the logout first.
        /// </summary>
        private async Task ExecuteLogout()
        {
            await _messagingBus.RaiseEvent(new LogoutNotification(LogoutSource.Ui));
            await _eventFacade.PublishOnUIThreadAsync(new LogoutClickedMessage());
        }
    }
}
