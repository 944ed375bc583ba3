/*
 * Shows a regular in-app notification with an image, title and body, and takes its primary and
 * secondary actions from the notification's action list. Activation publishes a shown event. A
 * click on either action publishes a clicked event together with a container close request.
 * Deactivation publishes a closed event unless an action click caused it, and all time gaps are
 * measured from construction with DateTime.UtcNow.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Models.InAppNotifications;
using LorbeRel.Core.Models.Notifications.InAppNotifications;
using LorbeRel.Core.Models.Notifications.Other;
using LorbeRel.Core.Messages.InAppNotifications;
using BrareVan.LorbeRel.Notifications.Contracts;

namespace LorbeRel.Application.ViewModels.InAppNotifications;

public class InAppNotificationDetailsViewModel : Screen, IInAppNotificationDetails
{
    private readonly IEventFacade _eventFacade;
    /// <summary>
    /// Set in the constructor, so GetActiveTimeGap measures from construction rather than from
    /// activation.
    /// </summary>
    private readonly DateTime? _activationTime;
    /// <summary>
    /// Becomes true once an action is clicked and is never reset, which suppresses the closed event
    /// on deactivation.
    /// </summary>
    private bool _ctaClose;

    public InAppNotificationData NotificationData { get; }

    public string Image => NotificationData.AppNotification.Image;

    public string Title => NotificationData.AppNotification.Headline;

    public bool IsImageSvg => NotificationData.AppNotification.IsImageSvg;

    /// <summary>
    /// Each bullet character becomes an asterisk followed by a space.
    /// </summary>
    public string Body => NotificationData.AppNotification.MainBodyText.Replace("•", "* ");

    public bool PrimaryActionExists
        => NotificationData.AppNotification?.Actions?.Count > 0;

    public bool SecondaryActionExists
        => SecondaryActions.Length > 0;

    public InAppNotificationAction? PrimaryAction => NotificationData.AppNotification?.Actions?.FirstOrDefault();

    public InAppNotificationAction? SecondaryAction => SecondaryActions?.FirstOrDefault();

    /// <summary>
    /// Everything after the first action, or an empty array when there is no action list. Example:
    /// actions A, B and C give PrimaryAction A, SecondaryActions [B, C] and SecondaryAction B.
    /// </summary>
    public InAppNotificationAction[] SecondaryActions => NotificationData.AppNotification.Actions?.Skip(1).ToArray() ?? [];

    public InAppNotificationDetailsViewModel(
        InAppNotificationData notificationData,
        IEventFacade eventFacade)
    {
        NotificationData = notificationData;
        _eventFacade = eventFacade;
        _activationTime = DateTime.UtcNow;
        _ctaClose = false;
    }

    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // The reported gap is the notification's age: now minus its creation time, with Created
        // converted to UTC first so both sides are in UTC.
        _eventFacade.PublishAndForget(
            new InAppNotificationShown(
                NotificationData,
                InAppInteractiveNotificationClickedSource.Cta,
                DateTime.UtcNow - NotificationData.Created.ToUniversalTime()),
            cancellationToken);

        return Task.CompletedTask;
    }

    protected override async Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
    {
        if (!_ctaClose)
        {
            await _eventFacade.PublishAsync(new InAppNotificationDetailsClosed(NotificationData, GetActiveTimeGap()), cancellationToken);
        }
    }

    public async Task RaisePrimaryActionEvent()
    {
        // Set before publishing because the close request can deactivate this screen while the
        // clicked event is still in flight; the two events are awaited together, with no order
        // between them.
        _ctaClose = true;
        await Task.WhenAll(
            _eventFacade.PublishAsync(new InAppInteractiveNotificationClicked(NotificationData, InAppInteractiveNotificationClickedSource.Cta, GetActiveTimeGap(), PrimaryAction)),
            _eventFacade.PublishAsync(new InAppnotificationDetailsContainerCloseRequest())
        );
    }

    public async Task RaiseSecondaryActionEvent()
    {
        _ctaClose = true;
        await Task.WhenAll(
            _eventFacade.PublishAsync(new InAppInteractiveNotificationClicked(NotificationData, InAppInteractiveNotificationClickedSource.Cta, GetActiveTimeGap(), SecondaryAction)),
            _eventFacade.PublishAsync(new InAppnotificationDetailsContainerCloseRequest())
        );
    }

    private TimeSpan GetActiveTimeGap()
    {
        // Null only if _activationTime were null, in which case a zero gap is returned.
        return DateTime.UtcNow - _activationTime ?? default;
    }
}
