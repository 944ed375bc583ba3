/*
 * Shows one toast Notification in a tray popup. When the user picks an action, the action's
 * arguments are logged, prefixed with the notification-center protocol action and passed to the
 * toast-args strategy. The popup then records that it closed after an interaction, and closes.
 */
using LorbeRel.Application.Services.ToastNotifications;
using LorbeRel.Core.Models.ToastNotifications.Notifications;
using LorbeRel.Application.Core.ViewModels.Tray;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;
using LorbeRel.Core;
using LorbeRel.Core.Common;
using System.Threading.Tasks;

namespace LorbeRel.Application.Core.ViewModels.ToastNotifications
{
    public class NotificationPopupViewModel : TrayPopupViewModelBase
    {
        private readonly ToastArgsInitializeStrategy _toastArgsInitializeStrategy;

        public Notification Notification { get; set; }

        /// <summary>
        /// Set only in ExecuteAction, so it stays false when the popup closes without an action.
        /// </summary>
        public bool ClosingAfterInteraction { get; private set; }

        private readonly ILog _log = LogProvider.GetCurrentClassLogger();

        public NotificationPopupViewModel(
            Notification notification,
            ToastArgsInitializeStrategy toastArgsInitializeStrategy)
        {
            _toastArgsInitializeStrategy = toastArgsInitializeStrategy;
            Notification = notification;
        }

        public async Task ExecuteAction(NotificationAction action)
        {
            _log.Info($"ToastArgsInitializeStrategy args: {action.Arguments}");
            // The current strategy's public entry takes the protocol-prefixed form a toast starts the app with.
            await _toastArgsInitializeStrategy.Execute($"{Consts.NotificationCenterProtocolAction}:{action.Arguments}");
            // Set before Close, so the flag is already true while the popup closes.
            ClosingAfterInteraction = true;
            Close();
        }
    }
}
