/*
 * Turns VPN status changes, connection errors and notification requests into tray feedback. A
 * status change updates VpnState and, when the ShowNotifications setting is on, raises
 * TrayNotificationRequested with a connected or disconnected text. A connection error raises the
 * same event unless it concerns an exit node. Action center notifications, meaning the reconnect
 * prompt and those carried by ShowNotificationMessage, go through the notification manager. The
 * reconnect prompt records its message id, which GetActiveNotificationIds reports.
 * PopupCloseRequested and TrayNotificationRequested are plain events the view subscribes to;
 * raising one with no subscriber does nothing.
 */
using System;
using Autofac;
using Caliburn.Micro;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.Errors;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Vpn;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Tray;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Messages.Connection;
using LorbeRel.Core.Messages.Notifications;
using LorbeRel.Core.Messages.Servers;
using LorbeRel.Resources;
using System.Threading.Tasks;
using System.Windows.Threading;
using LorbeRel.Shared;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;
using LorbeRel.Core.Interfaces.Settings;
using System.Collections.Generic;
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces.ToastNotifications;
using LorbeRel.Core.Models.Notifications.Popups;
using LorbeRel.Core.Models.ToastNotifications.Notifications;
using LorbeRel.Core.Models.NotificationCenter.Contracts;
using LorbeRel.Core.Tools;
using ILog = LorbeRel.Logging.Abstractions.ILog;
using LorbeRel.EventFacade.Infrastructure;

namespace LorbeRel.Application.Core.ViewModels.Tray
{
    public class TrayIconViewModel :
        Screen,
        IHandle<ConnectionErrorMessage>,
        IEventHandler<VpnConnectionStatusChanged>,
        IHandle<ShowNotificationMessage>
    {
        private readonly IAppSettingsManager _settings;
        private readonly IEventFacade _eventFacade;
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();
        private readonly IActionCenterNotificationManager _notificationManager;
        private VpnState _vpnState;
        /// <summary>
        /// Id of the latest reconnect notification; null until one is shown, and overwritten by
        /// each new one.
        /// </summary>
        private string _lastNotificationMessageId;

        public TrayIconViewModel(
            IAppSettingsManager settings,
            IEventFacade eventFacade,
            IActionCenterNotificationManager notificationManager)
        {
            _settings = settings;
            _eventFacade = eventFacade;
            _notificationManager = notificationManager;
        }

        public event EventHandler<TrayNotificationEventArgs> TrayNotificationRequested;

        public event EventHandler PopupCloseRequested;

        public VpnState VpnState
        {
            get => _vpnState;
            set => Set(ref _vpnState, value);
        }

        public async Task Handle(VpnConnectionStatusChanged notification, System.Threading.CancellationToken token)
        {
            // The server name is taken from the description's connect info and passed on with the
            // new state.
            ShowVpnStatus(notification.ServerDescription.ServerConnectRelatedInfo.Name, notification.State);
        }

        public async Task OpenApp()
        {
            await _eventFacade.PublishOnUIThreadAsync(new ShowShellMessage());
        }

        public void ClosePopup()
        {
            RaisePopupCloseRequested();
        }

        public async Task<bool> ShowReconnectPopup()
        {
            return await RaiseReconnectPopupRequested();
        }

        public void ShowVpnStatus(string serverName, VpnState state)
        {
            // The state is stored before the settings check, so the icon follows the connection
            // even when notifications are turned off.
            VpnState = state;

            if (!_settings.Get().ShowNotifications)
            {
                return;
            }

            ShowVpnConnectionNotification(state, serverName);
        }

        public async Task HandleAsync(ConnectionErrorMessage message, System.Threading.CancellationToken cancellationToken)
        {
            // Errors with IsExitNode set are not shown in the tray.
            if (!message.IsExitNode)
            {
                RaiseNotificationRequested(message.UserMessage);
            }
            await Task.CompletedTask;
        }

        /// <summary>
        /// The group id is not used. The list holds the last reconnect notification id, or is empty
        /// if none has been shown, so it never has more than one entry.
        /// </summary>
        public IEnumerable<string> GetActiveNotificationIds(string groupId)
        {
            List<string> list = new List<string>();
            if (!string.IsNullOrEmpty(_lastNotificationMessageId))
            {
                list.Add(_lastNotificationMessageId);
            }
            return list;
        }

        private void ShowVpnConnectionNotification(VpnState currentState, string serverName)
        {
            // Connected always notifies. Disconnected notifies only when there is a server name,
            // so a disconnect with a null or empty name stays silent. Every other state shows
            // nothing; for example, Reconnecting gives no balloon.
            if (currentState == VpnState.Connected)
            {
                RaiseNotificationRequested(string.Format(TranslationKeys.TrayNotificationConnectedTo.GetValue(), serverName));
            }
            else if (currentState == VpnState.Disconnected && !string.IsNullOrEmpty(serverName))
            {
                RaiseNotificationRequested(string.Format(TranslationKeys.TrayNotificationDisconnectedFrom.GetValue(), serverName));
            }
        }

        private async Task<bool> RaiseReconnectPopupRequested()
        {
            // Returns true once the notification call completes, and false if anything in it
            // throws, so the caller learns whether it was shown; the error is logged.
            try
            {
                // The single action carries compressed arguments whose dictionary names the
                // ReconnectToPreviousServerRequested type, by its assembly-qualified name, under
                // the backend-publish key. The message id is generated and stored in the field in
                // the same expression, before the call. The notification is kept on screen and
                // shown at ContextIdle priority.
                await _notificationManager.ShowNotificationAsync(new Notification
                {
                    Actions = new List<NotificationAction>
                    {
                        new NotificationAction(
                            TranslationKeys.TrayReconnectTo.GetValue(),
                            ObjectCompressor.CompressObject(
                                new NotificationActionArgs("ServerUnavailable", new Dictionary<string, string>
                                {
                                    { Consts.ActionPublishBackendThreadMessage, typeof(ReconnectToPreviousServerRequested).AssemblyQualifiedName },
                                },
                                    new NotificationAnalyticsData("508itrl415", "78gyod215", "113koik862", NotificationOrigin.ServerUnavailable)
                                )
                            )
                        )
                    },
                    Title = TranslationKeys.TrayServerUnavailableTitle.GetValue(),
                    Content = TranslationKeys.TrayServerUnavailableContent.GetValue(),
                    MessageId = (_lastNotificationMessageId = Guid.NewGuid().ToString()),
                    KeepOnScreen = true
                }, dispatcherPriority: (int)LorbeRel.Core.Common.DispatcherPriority.ContextIdle);
                // Published only after the notification was shown without an exception; its task
                // is not awaited.
                _eventFacade.Publish(new ChangeServerShown(ChangeServerNotificationOrigin.ServerOffline)).SafeIgnore();
                return true;
            }
            catch (Exception ex)
            {
                _log.Error("TrayIconViewModel: Failed to show tray balloon for reconnect request. Showing modal window on application", ex);
                return false;
            }
        }

        private void RaisePopupCloseRequested()
        {
            PopupCloseRequested?.Invoke(this, EventArgs.Empty);
        }

        private void RaiseNotificationRequested(string message)
        {
            // The title is a fixed string, and the text is the message passed in.
            TrayNotificationRequested?.Invoke(this, new TrayNotificationEventArgs("LorbeRel", message));
        }

        public async Task HandleAsync(ShowNotificationMessage message, System.Threading.CancellationToken cancellationToken)
        {
            // Forwards the prepared notification and its dispatcher priority unchanged.
            await _notificationManager.ShowNotificationAsync(message.Notification, message.DispatcherPriority);
        }
    }
}
