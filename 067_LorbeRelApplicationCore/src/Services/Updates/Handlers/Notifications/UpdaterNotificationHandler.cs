/*
 * Shows in-app notifications for the update lifecycle: restart prompts after an install or when a
 * reboot is needed, a start-update prompt when the app must close for an update, and release notes
 * on the first launch after updating. Each Handle method calls a private Show helper, which builds
 * a notification through NotificationCreator from translated texts, a theme-dependent image, a
 * message type and a string id, then hands it to the notification service. Two settings flags gate
 * the restart prompts and the release notes. UpdaterNotificationShowingStateHandler writes those
 * flags when an update is found, and shutdown-for-update prompts are not gated.
 */
using MediatR;
using LorbeRel.Application.Core.Services.Theming;
using LorbeRel.Application.Core.Services.Updates.Utils;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.InAppNotifications;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Messages.Updates;
using LorbeRel.Core.Models.InAppNotifications;
using LorbeRel.Core.Models.Updates;
using System;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Resources;
using LorbeRel.Application.Core.Extensions;

namespace LorbeRel.Application.Core.Services.Updates.Handlers.Notifications
{
    public class UpdaterNotificationHandler :
        IEventHandler<UpdateInstalled>,
        IEventHandler<SystemRebootRequiredByUpdater>,
        IEventHandler<AppLaunchedAfterUpdate>,
        IEventHandler<UpdateInstalledReminder>,
        IEventHandler<SystemRebootRequiredByUpdaterReminder>,
        IEventHandler<AppShutdownRequestedForUpdateReminder>,
        IEventHandler<AppShutdownRequestedForUpdate>,
        IEventHandler<AppShutdownRequestedFromSandbox>
    {
        private readonly IInAppNotificationService _notificationService;
        private readonly IUpdateReleaseNotesReader _releaseNotesReader;
        private readonly IAppSettingsManager _settingsManager;
        private readonly IThemeManager _themeManager;
        /// <summary>
        /// Paths of the illustration shown on the notifications; GetThemeAwareImage chooses between
        /// them on each call.
        /// </summary>
        private const string NotificationImageDark = @"/../NewViews/Updates/Assets/update_dark.svg";
        private const string NotificationImageLight = @"/../NewViews/Updates/Assets/update_light.svg";


        public UpdaterNotificationHandler(IInAppNotificationService notificationService,
            IUpdateReleaseNotesReader releaseNotesReader,
            IAppSettingsManager settingsManager, IThemeManager themeManager
        )
        {
            _notificationService = notificationService;
            _releaseNotesReader = releaseNotesReader;
            _settingsManager = settingsManager;
            _themeManager = themeManager;
        }

        public Task Handle(UpdateInstalled message, CancellationToken token)
        {
            if (ShouldShowRestartToUpdateNotifications())
            {
                ShowAppRestartNotification();
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Handled exactly like UpdateInstalled: the reminder only triggers the same restart
        /// notification again, and the same setting still gates it.
        /// </summary>
        public Task Handle(UpdateInstalledReminder message, CancellationToken token)
        {
            if (ShouldShowRestartToUpdateNotifications())
            {
                ShowAppRestartNotification();
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// InstallSuccess from the event decides which of the two system-restart notifications is
        /// built; ShowSystemRestartNotification makes the choice.
        /// </summary>
        public Task Handle(SystemRebootRequiredByUpdater message, CancellationToken token)
        {
            if (ShouldShowRestartToUpdateNotifications())
            {
                ShowSystemRestartNotification(message.InstallSuccess);
            }

            return Task.CompletedTask;
        }

        public Task Handle(SystemRebootRequiredByUpdaterReminder message, CancellationToken token)
        {
            if (ShouldShowRestartToUpdateNotifications())
            {
                ShowSystemRestartNotification(message.InstallSuccess);
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// No settings check here, so shutdown-for-update prompts and their reminders show whatever
        /// ShowUpdateRestartNotifications holds.
        /// </summary>
        public Task Handle(AppShutdownRequestedForUpdateReminder message, CancellationToken token)
        {
            ShowUpdateFoundStartInteractiveFlowNotification();

            return Task.CompletedTask;
        }

        public Task Handle(AppShutdownRequestedForUpdate message, CancellationToken token)
        {
            ShowUpdateFoundStartInteractiveFlowNotification();

            return Task.CompletedTask;
        }

        /// <summary>
        /// Returns the helper's task instead of awaiting it; the helper adds the notification and
        /// then completes, because it awaits only an already completed task.
        /// </summary>
        public Task Handle(AppShutdownRequestedFromSandbox message, CancellationToken token)
        {
            return ShowUpdateFoundStartInteractiveFlowFromSandboxNotification();
        }

        /// <summary>
        /// The early return happens before the release notes reader is called, so nothing is read
        /// when the flag is off.
        /// </summary>
        public async Task Handle(AppLaunchedAfterUpdate a, CancellationToken token)
        {
            if (!ShouldShowReleaseNotes())
            {
                return;
            }

            // Uses the overload that takes an extra UpdaterDismiss text and two image arguments;
            // both image arguments get the same theme-aware path.
            var notification = NotificationCreator.CreateNotification(
                TranslationKeys.UpdaterNoActionClicked.GetValue(),
                TranslationKeys.UpdaterInstallationNotificationHeadline.GetValue(),
                TranslationKeys.UpdaterInstallationNotificationMessageV2.GetValue(),
                TranslationKeys.UpdaterDismiss.GetValue(),
                GetThemeAwareImage(),
                GetThemeAwareImage(),
                typeof(NoActionClickedMessage),
                "app_launched_after_update");

            // The only awaited work in this class: the fetched release notes replace the body text
            // set by CreateNotification, and the next line replaces the headline with the title
            // key.
            notification.AppNotification.MainBodyText = await _releaseNotesReader.GetReleaseNotes();
            notification.AppNotification.Headline = TranslationKeys.UpdaterInstallationNotificationTitle.GetValue();
            notification.Type = InAppNotificationType.LorbeRelUpdates;

            // Added with AddNotification and typed as LorbeRelUpdates, while every other
            // notification here goes through AddOneTimeNotification.
            _notificationService.AddNotification(notification);
        }

        /// <summary>
        /// Expires six hours after creation in UTC. It uses the same id as the sandbox variant, so
        /// both flows share one notification id.
        /// </summary>
        private void ShowUpdateFoundStartInteractiveFlowNotification()
        {
            var notification = NotificationCreator.CreateNotification(
                TranslationKeys.UpdaterAppClose.GetValue(),
                TranslationKeys.UpdaterUpdateFoundHeadlineV2.GetValue(),
                TranslationKeys.UpdaterUpdate.GetValue(),
                GetThemeAwareImage(),
                typeof(StartInteractiveUpdateMessage),
                "app_shutdown_requested_for_update",
                validUntil: DateTime.UtcNow.AddHours(6));

            _notificationService.AddOneTimeNotification(notification);
        }

        [Obsolete("Remove when updater service is fully operational and we no longer need sandbox fallback \\o/")]
        private async Task ShowUpdateFoundStartInteractiveFlowFromSandboxNotification()
        {
            var notification = NotificationCreator.CreateNotification(
                TranslationKeys.UpdaterAppClose.GetValue(),
                TranslationKeys.UpdaterUpdateFoundHeadlineV2.GetValue(),
                TranslationKeys.UpdaterUpdate.GetValue(),
                GetThemeAwareImage(),
                typeof(StartInteractiveUpdateFromSandboxMessage),
                "app_shutdown_requested_for_update",
                validUntil: DateTime.UtcNow.AddHours(6));

            _notificationService.AddOneTimeNotification(notification);
            await Task.CompletedTask;
        }

        /// <summary>
        /// Restart notifications stay valid for one day: one created at 10:00 UTC is valid until
        /// 10:00 UTC the next day.
        /// </summary>
        private void ShowAppRestartNotification()
        {
            var notification = NotificationCreator.CreateNotification(
                    TranslationKeys.UpdaterRestartRequiredNotification.GetValue(),
                    TranslationKeys.UpdaterUpdateFoundHeadlineV2.GetValue(),
                    TranslationKeys.UpdaterRestartRequired.GetValue(),
                    GetThemeAwareImage(),
                    typeof(AppRestartClickedMessage),
                    "app_restart_requested",
                    validUntil: DateTime.UtcNow.AddDays(1));

            _notificationService.AddOneTimeNotification(notification);
        }

        /// <summary>
        /// true builds the after-install texts with id system_restart_requested; false builds the
        /// before-update texts with id system_restart_requested_before_update. Both variants carry
        /// SystemRestartClickedMessage.
        /// </summary>
        private void ShowSystemRestartNotification(bool installSuccess)
        {
            if (installSuccess)
            {
                ShowSystemRestartAfterInstallNotification();
            }
            else
            {
                ShowSystemRestartBeforeInstallNotification();
            }
        }

        private void ShowSystemRestartAfterInstallNotification()
        {
            var notification = NotificationCreator.CreateNotification(
                TranslationKeys.UpdaterSystemRestartRequiredInstallationNotification.GetValue(),
                TranslationKeys.UpdaterInstallationNotificationMessageV1.GetValue(),
                TranslationKeys.UpdaterRestartNow.GetValue(),
                GetThemeAwareImage(),
                typeof(SystemRestartClickedMessage),
                "system_restart_requested",
                validUntil: DateTime.UtcNow.AddDays(1));

            _notificationService.AddOneTimeNotification(notification);
        }

        private void ShowSystemRestartBeforeInstallNotification()
        {
            var notification = NotificationCreator.CreateNotification(
                TranslationKeys.UpdaterSystemRestartRequiredUpdateNotification.GetValue(),
                TranslationKeys.UpdaterUpdateRestartRequiredNotificaton.GetValue(),
                TranslationKeys.UpdaterRestartNow.GetValue(),
                GetThemeAwareImage(),
                typeof(SystemRestartClickedMessage),
                "system_restart_requested_before_update",
                validUntil: DateTime.UtcNow.AddDays(1));

            _notificationService.AddOneTimeNotification(notification);
        }

        /// <summary>
        /// Both flags are read through _settingsManager.Get() on each call and are not cached in a
        /// field; UpdaterNotificationShowingStateHandler writes them.
        /// </summary>
        private bool ShouldShowReleaseNotes()
        {
            return _settingsManager.Get().ShowUpdateReleaseNotes;
        }

        private bool ShouldShowRestartToUpdateNotifications()
        {
            return _settingsManager.Get().ShowUpdateRestartNotifications;
        }

        /// <summary>
        /// Any theme other than Light, not only Dark, gets the dark image.
        /// </summary>
        private string GetThemeAwareImage()
        {
            return _themeManager.GetCurrentTheme() != AppTheme.Light ? NotificationImageDark : NotificationImageLight;
        }
    }
}
