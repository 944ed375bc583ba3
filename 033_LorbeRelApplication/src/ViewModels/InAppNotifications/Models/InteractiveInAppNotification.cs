/*
 * Notification the user can act on. Its action, close, dismiss and state-change methods each
 * publish an event carrying the shared NotificationData on the injected facade. The click event
 * includes how long the notification existed before the click, measured from construction in UTC.
 * ToString builds a spoken-style description of title, body and age, falling back to one without
 * the age if that fails.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Notifications.Contracts;
using LorbeRel.Core.Messages.InAppNotifications;
using LorbeRel.Core.Models.InAppNotifications;
using LorbeRel.Core.Models.Notifications.InAppNotifications;
using LorbeRel.Core.Models.Notifications.Other;
using LorbeRel.Resources;
using LorbeRel.Shared;
using LorbeRel.Application.Localization.Extensions;

namespace LorbeRel.Application.ViewModels.InAppNotifications.Models;

public class InteractiveInAppNotification : InAppNotification
{
    /// <summary>
    /// Average year and month lengths in days turn a calendar-day count into months or years; the
    /// epsilon nudges month quotients up slightly before truncation.
    /// </summary>
    private const double DaysInAYear = 365.24;
    private const double DaysInAMonth = 30.436666666666667;
    private const double EpsilonError = 0.001;

    private readonly IEventFacade _eventFacade;
    private readonly DateTime _shownTime;
    private readonly ILogger<InteractiveInAppNotification> _logger;

    public string ActionText { get; }

    public InteractiveInAppNotification(
        IEventFacade eventFacade,
        InAppNotificationData notificationData,
        ILogger<InteractiveInAppNotification> logger)
        : base(notificationData)
    {
        _eventFacade = eventFacade;
        _logger = logger;

        // The first action's name is the button text; a missing notification, action list or
        // action yields an empty string.
        ActionText = notificationData.AppNotification?.Actions?.FirstOrDefault()?.Name ?? string.Empty;
        NotificationData = notificationData;
        IsNotificationShown = State == InAppNotificationState.Shown;
        // _shownTime is the construction time, so the delay reported on click counts from when
        // this view model was built.
        _shownTime = DateTime.UtcNow;
    }

    public InteractiveInAppNotification(
        IEventFacade eventFacade,
        InAppNotificationData notificationData,
        string notificationTitle,
        string notificationBody,
        ILogger<InteractiveInAppNotification> logger,
        string actionText = "")
        : base(notificationData, notificationTitle, notificationBody, notificationData.AppNotification.Icon!)
    {
        _eventFacade = eventFacade;
        _logger = logger;
        _eventFacade = eventFacade;

        // An explicit action text wins unless it is blank, in which case the first action's name
        // is used as in the other constructor.
        ActionText = actionText.IsNullOrWhiteSpace()
            ? notificationData.AppNotification?.Actions?.FirstOrDefault()?.Name
              ?? string.Empty
            : actionText;
        NotificationData = notificationData;
        IsNotificationShown = State == InAppNotificationState.Shown;
        _shownTime = DateTime.UtcNow;
    }

    public virtual async Task ExecuteNotificationAction(InAppInteractiveNotificationClickedSource type)
    {
        // The click event and the popup close request are published concurrently, and the method
        // completes when both have.
        await Task.WhenAll(
            _eventFacade.PublishAsync(
                new InAppInteractiveNotificationClicked(
                    NotificationData,
                    type,
                    DateTime.UtcNow - _shownTime)),
            _eventFacade.PublishAsync(new InAppNotificationPopupCloseRequest()));
    }

    public virtual void ExecuteNotificationCloseAction()
    {
        // The close event's publish is not awaited; the method returns at once.
        _eventFacade.PublishAndForget(new InAppInteractiveNotificationCloseClicked(NotificationData));
    }

    public async Task ChangeNotificationState(InAppNotificationState newState)
    {
        // The shared data object and the bound State are changed before the event is published,
        // so handlers see the new state and the view shows it.
        NotificationData.State = newState;
        State = newState;
        await _eventFacade.PublishAsync(new InAppSingleNotificationStateChanged(NotificationData));
    }

    public virtual Task DismissNotification()
    {
        return _eventFacade.PublishAsync(new InAppInteractiveNotificationDismissed(NotificationData));
    }

    public override string ToString()
    {
        try
        {
            return InteractiveInAppNotification.NotificationAutomation.GetNameCore(Title, Body, CreationTime);
        }
        catch (Exception ex)
        {
            _logger.LogErrorReport(ex, ex.Message);
            // If building the full description fails, the error is logged and the text omits the
            // age part.
            return $"{TranslationKeys.NotificationAutomationDescription.GetEnumValue()} {Title}, {Body}.";
        }
    }

    private static class NotificationAutomation
    {
        public static string GetNameCore(string title, string body, in DateTime creationTime)
        {
            return $"{TranslationKeys.NotificationAutomationDescription.GetEnumValue()} {title}, {body}. " +
                   $"{InteractiveInAppNotification.NotificationAutomation.ConvertDateToAge(creationTime)}";
        }

        private static string ConvertDateToAge(DateTime date)
        {
            var creationTime = date.ToUniversalTime();
            var now = DateTime.UtcNow;
            var difference = now - creationTime;

            // Thresholds run smallest first, on elapsed time: under one minute, under one hour,
            // under one day; for example 90 minutes gives 1 hour, since Hours is the whole-hour
            // component.
            if (difference.TotalMinutes < 1)
            {
                return TranslationKeys.ConnectedAgeJustNow.GetEnumValue();
            }

            if (difference.TotalHours < 1)
            {
                return TranslationKeys.ConnectedAgeMins.GetEnumFormattedValue(difference.Minutes);
            }

            if (difference.TotalHours < 24)
            {
                return TranslationKeys.ConnectedAgeHours.GetEnumFormattedValue(difference.Hours);
            }

            // From here the branches count calendar-date changes in UTC, while the days and weeks
            // texts use whole elapsed days; for example 20 elapsed days gives 2 weeks.
            var daysDifference = (now.Date - creationTime.Date).Days;
            if (daysDifference < 14)
            {
                return TranslationKeys.ConnectedAgeDays.GetEnumFormattedValue(difference.Days);
            }

            if (daysDifference < 31)
            {
                return TranslationKeys.ConnectedAgeWeeks.GetEnumFormattedValue(difference.Days / 7);
            }

            if (daysDifference < DaysInAYear)
            {
                // For example 45 days is 1.478 months, truncated to 1; 61 days is 2.004, truncated
                // to 2.
                double monthsDifference = (int)((daysDifference / DaysInAMonth) + EpsilonError);
                return TranslationKeys.ConnectedAgeMonths.GetEnumFormattedValue(
                    monthsDifference);
            }

            // At 366 days or more the count is truncated years; for example 800 days is 2.19, so
            // 2.
            return TranslationKeys.ConnectedAgeYears.GetEnumFormattedValue((int)(daysDifference / DaysInAYear));
        }
    }
}
