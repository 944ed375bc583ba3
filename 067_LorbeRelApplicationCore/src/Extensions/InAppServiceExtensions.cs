/*
 * Queues a one-time in-app notification telling the user that an installed update needs a restart,
 * offering a single Restart action.
 */
using System;
using LorbeRel.Core.Messages.Application;
using LorbeRel.Application.Core.ViewModels.InAppNotifications;
using LorbeRel.Core.Interfaces.InAppNotifications;
using LorbeRel.Core.Models.InAppNotifications;
using LorbeRel.Resources;

namespace LorbeRel.Application.Core.Extensions;

public static class InAppServiceExtensions
{
    [Obsolete("Remove when updater service is fully operational and we no longer need sandbox fallback \\o/")]
    public static void AddRestartToUpdateNotification(this IInAppNotificationService inAppNotificationService)
    {
        // The title, body and button text are translated at call time in the current language. Two
        // of the action's string arguments are empty. The action's target is the full type name of
        // AppRestartRequestMessage, and its type marks it as an internal event, so clicking it
        // raises that message inside the app.
        var appNotification = new AppNotification
        {
            Icon = @"\..\Resources\Assets\Images\install-update.png",
            Title = TranslationKeys.InAppNotificationRestartRequiredForUpdate.GetValue(),
            Body = TranslationKeys.InAppNotificationWeHaveInstalledUpdate.GetValue(),
            Actions = new[]
            {
                new InAppNotificationAction(
                    TranslationKeys.Restart.GetValue(),
                    string.Empty,
                    string.Empty,
                    typeof(AppRestartRequestMessage).FullName,
                    InAppNotificationActionType.InternalEvent
                    )
            }
        };

        // Created is set from local time via DateTime.Now.
        inAppNotificationService.AddOneTimeNotification(new InAppNotificationData
        {
            Type = InAppNotificationType.LorbeRel,
            Created = DateTime.Now,
            AppNotification = appNotification
        });
    }
}
