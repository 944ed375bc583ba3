/*
 * Drives the details view of one notification. It exposes the notification's text, image and
 * actions, and publishes events over its lifetime. Activation publishes a shown event carrying the
 * notification's age. Deactivation publishes a closed event with the time the screen has existed.
 * Either action publishes a clicked event together with a close request for the container. The
 * _ctaClose flag links the two paths: an action sets it, so the close that follows does not also
 * report a plain close.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Messages.InAppNotifications;
using LorbeRel.Core.Models.InAppNotifications;
using LorbeRel.Core.Models.Notifications.InAppNotifications;
using LorbeRel.Core.Models.Notifications.Other;
using LorbeRel.Shared;

namespace LorbeRel.Application.Core.ViewModels.InAppNotifications;

public class InAppNotificationDetailsViewModel : Screen
{
    private readonly IEventFacade _eventFacade;
    /// <summary>
    /// Set in the constructor, not on activation, so every gap is measured from construction.
    /// Because it is nullable, GetActiveTimeGap falls back to a zero gap if it is ever null.
    /// </summary>
    private readonly DateTime? _activationTime;
    private bool _ctaClose;
    public InAppNotificationData NotificationData { get; }

    public InAppNotificationDetailsViewModel(InAppNotificationData notificationData, IEventFacade eventFacade)
    {
        NotificationData = notificationData;
        _eventFacade = eventFacade;
        _activationTime = DateTime.UtcNow;
        _ctaClose = false;
    }

    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // The age is measured from the notification's Created time. ToUniversalTime treats a
        // Created value of unspecified kind as local time.
        return _eventFacade.Publish(new InAppNotificationShown(NotificationData, InAppInteractiveNotificationClickedSource.Details, DateTime.UtcNow - NotificationData.Created.ToUniversalTime()), cancellationToken).SafeDiscard();
    }

    protected override async Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
    {
        // When an action triggered the close, the clicked event already records the interaction,
        // so no closed event follows.
        if (_ctaClose)
        {
            return;
        }
        await _eventFacade.Publish(new InAppNotificationDetailsClosed(NotificationData, GetActiveTimeGap()), cancellationToken);
    }

    public string Image => NotificationData.AppNotification.Image;
    public string Title => NotificationData.AppNotification.Headline;
    public bool IsImageSvg => NotificationData.AppNotification.IsImageSvg;
    /// <summary>
    /// Bullet characters become "* " in the displayed body. A null body stays null.
    /// </summary>
    public string Body => NotificationData.AppNotification.MainBodyText?.Replace("•", "* ");
    /// <summary>
    /// Returns false when Actions is null and when it is empty.
    /// </summary>
    public bool PrimaryActionExists => NotificationData.AppNotification.Actions?.Any() == true;
    public bool SecondaryActionExists => SecondaryActions.Any();
    public InAppNotificationAction PrimaryAction => NotificationData.AppNotification.Actions?.FirstOrDefault();
    public InAppNotificationAction SecondaryAction => SecondaryActions?.FirstOrDefault();
    /// <summary>
    /// Never null, because a missing Actions list gives an empty list. For example, three actions
    /// make PrimaryAction the first one, SecondaryActions the other two, and SecondaryAction the
    /// second one.
    /// </summary>
    public IEnumerable<InAppNotificationAction> SecondaryActions => NotificationData.AppNotification.Actions?.Skip(1) ?? new List<InAppNotificationAction>();

    public async Task RaisePrimaryActionEvent()
    {
        // The flag must be set before the close request goes out. Otherwise the container could
        // close this screen, and OnDeactivateAsync would see false and publish a closed event too.
        _ctaClose = true;
        // Both publishes start together. Their relative order is not fixed.
        await Task.WhenAll(
            _eventFacade.PublishAsync(new InAppInteractiveNotificationClicked(
                NotificationData,
                InAppInteractiveNotificationClickedSource.Details,
                GetActiveTimeGap(),
                PrimaryAction
            )),
            _eventFacade.PublishOnUIThreadAsync(new InAppnotificationDetailsContainerCloseRequestMessage())
        );
    }

    public async Task RaiseSecondaryActionEvent()
    {
        _ctaClose = true;
        await Task.WhenAll(
            _eventFacade.PublishAsync(new InAppInteractiveNotificationClicked(
                NotificationData,
                InAppInteractiveNotificationClickedSource.Details,
                GetActiveTimeGap(),
                SecondaryAction
            )),
            _eventFacade.PublishOnUIThreadAsync(new InAppnotificationDetailsContainerCloseRequestMessage())
        );
    }

    private TimeSpan GetActiveTimeGap()
    {
        var now = DateTime.UtcNow;
        // For example, a screen constructed at 10:00:00 and queried at 10:00:45 gives a gap of 45
        // seconds.
        return now - (_activationTime ?? now);
    }
}
