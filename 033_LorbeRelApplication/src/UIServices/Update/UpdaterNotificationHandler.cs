/*
 * Handles the release-notes settings event by adding an in-app notification that shows the current
 * release notes, but only when the user's settings allow it. The base notification comes from
 * NotificationCreator. Its body text, headline and type are then adjusted before the notification
 * service receives it. The image path is picked from the theme that is active at that moment.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Themes;
using BrareVan.LorbeRel.Notifications.Contracts;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.Updates;
using LorbeRel.Core.Messages.Updates;
using LorbeRel.Core.Models.InAppNotifications;
using LorbeRel.Core.Models.Updates;
using Melranex.UI.Controls.Theming;
using LorbeRel.Resources;
using LorbeRel.Core.Interfaces.InAppNotifications;

namespace LorbeRel.Application.UIServices.Update;

public class UpdaterNotificationHandler : IEventHandler<ShowReleaseNotesSettingsUpdated>
{
    private readonly IInAppNotificationService _notificationService;
    private readonly IUpdateReleaseNotesReader _releaseNotesReader;
    private readonly IAppSettingsManager _settingsManager;
    private readonly IThemeManager _themeManager;

    private const string NotificationImageDark = "/../Views/Updates/Assets/update_dark.svg";
    private const string NotificationImageLight = "/../Views/Updates/Assets/update_light.svg";
    private const string ReleaseNotesTitle = "Release notes";

    public UpdaterNotificationHandler(IInAppNotificationService notificationService,
        IUpdateReleaseNotesReader releaseNotesReader,
        IAppSettingsManager settingsManager,
        IThemeManager themeManager)
    {
        _notificationService = notificationService;
        _releaseNotesReader = releaseNotesReader;
        _settingsManager = settingsManager;
        _themeManager = themeManager;
    }
    public async Task Handle(ShowReleaseNotesSettingsUpdated @event, CancellationToken token)
    {
        // Settings are read fresh on every event; when ShowUpdateReleaseNotes is false, nothing is
        // created or added.
        if (!ShouldShowReleaseNotes())
        {
            return;
        }
       
        // Icon and image both use the theme-aware path chosen here, so the stored paths stay the
        // same if the theme switches later.
        var notification = NotificationCreator.CreateNotification(
            TranslationKeys.UpdaterNotificationTitleUpdated.GetEnumValue(),
            TranslationKeys.UpdaterNotificationBodyUpdated.GetEnumValue(),
            TranslationKeys.UpdaterNotificationButtonUpdated.GetEnumValue(),
            TranslationKeys.UpdaterNotificationButtonExtendedUpdated.GetEnumValue(),
            GetThemeAwareImage(),
            GetThemeAwareImage(),
            typeof(NoActionClicked),
            "app_launched_after_update");

        if (notification.AppNotification is not null)
        {
            // The release notes are awaited before the notification is added, so the service never
            // receives it without its body text.
            notification.AppNotification.MainBodyText = await _releaseNotesReader.GetReleaseNotes();
            notification.AppNotification.Headline = ReleaseNotesTitle;
        }

        // Replaces the ToastOnly type set by NotificationCreator so the notification is shown
        // inline as well as a toast.
        notification.Type = InAppNotificationType.InlineAndToast;
        _notificationService.AddNotification(notification);
    }

    private bool ShouldShowReleaseNotes()
    {
        var settings = _settingsManager.Get();
        return settings.ShowUpdateReleaseNotes;
    }

    private string GetThemeAwareImage()
    {
        // Any theme other than Dark gets the light image.
        return _themeManager.GetActiveTheme() == Theme.Dark ? NotificationImageDark : NotificationImageLight;
    }
}
