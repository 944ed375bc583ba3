/*
 * When a user-journey event sequence completes, adds a toast notification inviting the user to
 * that campaign's survey and records the campaign as completed in settings. All of the work is
 * synchronous, and Handle returns a completed task. The notification is added before settings are
 * touched, and then a log line records the campaign id.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Notifications.Contracts;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Messages.UserJourney;
using LorbeRel.Core.Models.InAppNotifications;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.UserJourney;
using LorbeRel.Resources;
using LorbeRel.Core.Interfaces.InAppNotifications;

namespace LorbeRel.Application.UIServices.UserJourney;

public class UserJourneyInAppNotificationHandler : IEventHandler<UserJourneySequenceFulfilled>
{
    /// <summary>
    /// Notifications expire this many days after creation, counted in UTC.
    /// </summary>
    private const int ExpiryDays = 1;
    private readonly IInAppNotificationService _inAppNotificationService;
    private IAppSettingsManager _appSettingsManager;
    private readonly ILogger _logger;
    private const string NotificationImage = "/../Views/UserJourney/Assets/userJourney_give_feedback_notification.svg";
    
    public UserJourneyInAppNotificationHandler(
        IInAppNotificationService inAppNotificationService,
        IAppSettingsManager appSettingsManager,
        ILoggerFactory loggerFactory)
    {
        _inAppNotificationService = inAppNotificationService;
        _appSettingsManager = appSettingsManager;
        // Logs under a fixed category name rather than this class's type name.
        _logger = loggerFactory.CreateLogger("UserJourneyLogger");
    }
    
    public Task Handle(UserJourneySequenceFulfilled notification, CancellationToken cancellationToken)
    {
        return PublishQuestionnaireNotification(notification);
    }

    private Task PublishQuestionnaireNotification(UserJourneySequenceFulfilled notification)
    {
        var inAppNotificationData = CreateNotification(notification);
        _inAppNotificationService.AddNotification(inAppNotificationData);
        SaveStateToSettings(notification);
        _logger.LogInformation("UserJourney events sequence ID: {CampaignId} completed", notification.CampaignId);
        return Task.CompletedTask;
    }

    private void SaveStateToSettings(UserJourneySequenceFulfilled notification)
    {
        // Saves only when the campaign list exists and lacks this id, so a duplicate id is never
        // added. If the settings object or the list is null, the comparison yields null rather
        // than false, and nothing is saved.
        if (_appSettingsManager.Get()?.QuestionnaireCampaigns?.Any(x => x.CampaignId.Equals(notification.CampaignId)) == false)
        {
            _appSettingsManager.SetQuestionnaireCompletion(notification.CampaignId);
        }
    }

    private InAppNotificationData CreateNotification(UserJourneySequenceFulfilled notification)
    {
        // The action target is built from the campaign id, so each campaign gets its own target.
        var appNotificationAction = new InAppNotificationAction(
            TranslationKeys.UserSurveyAction.GetEnumValue(),
            TranslationKeys.UserSurveyAction.GetEnumValue(),
            string.Empty,
            $"https://feedback.example/to/{notification.CampaignId}",
            InAppNotificationActionType.Question);
        var appNotification = new AppNotification
        {
            Title = TranslationKeys.UserSurveyNotificationTitle.GetEnumValue(),
            Body = TranslationKeys.UserSurveyNotificationBody.GetEnumValue(),
            Expiry = DateTime.UtcNow.AddDays(ExpiryDays),
            Actions = [appNotificationAction],
            Dismissible = false,
            IsImageSvg = true,
            Icon = NotificationImage,
            Label = string.Empty
        };
        // Id and MessageId are fresh Guids on every call, so repeated events for the same campaign
        // produce notifications with different ids.
        return new InAppNotificationData
        {
            Created = DateTime.UtcNow,
            Id = Guid.NewGuid(),
            MessageId = Guid.NewGuid().ToString(),
            State = InAppNotificationState.New,
            Type = InAppNotificationType.ToastOnly,
            AppNotification = appNotification,
            DeleteOnInteraction = true
        };
    }
}
