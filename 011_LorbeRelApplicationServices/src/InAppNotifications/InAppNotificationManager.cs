/*
 * Handles notification UI events from the event bus (clicks, close clicks, dismissals, hyperlink
 * clicks and state changes), keeps IInAppNotificationService in step, and publishes follow-up
 * events. A popup click runs the single action named in the message. Clicks from the preview,
 * notification center or header mark the notification opened, send a one-time acknowledgement, and
 * then either run the first action or request the details view, depending on the notification
 * type. An action is sent by its type to the browser (with a TrustPass URL when the notification
 * is trusted), to the navigator, to a command built by reflection from a type name, or out as a
 * published deep link. After each handled click the notification is stored and an update event is
 * published.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Notifications.Contracts;
using BrareVan.LorbeRel.Security.Contracts.TrustPass;
using BrareVan.LorbeRel.Shell.Abstractions;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Messages;
using LorbeRel.Core.Messages.DeepLink;
using LorbeRel.Core.Messages.Header;
using LorbeRel.Core.Messages.InAppNotifications;
using LorbeRel.Core.Models.InAppNotifications;
using LorbeRel.Core.Models.Notifications.InAppNotifications;
using LorbeRel.Core.Models.Notifications.Other;
using LorbeRel.Core.Models.Notifications.Popups;
using Melranex.Communication.Pipes.PubSub;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.InAppNotifications;
using LorbeRel.Core.Interfaces.TrustPass;

namespace LorbeRel.Application.Services.InAppNotifications;

public class InAppNotificationManager : 
    IEventHandler<InAppInteractiveNotificationClicked>,
    IEventHandler<InAppNotificationsStateChanged>,
    IEventHandler<InAppSingleNotificationStateChanged>,
    IEventHandler<InAppInteractiveNotificationDismissed>,
    IEventHandler<NotificationCenterInteractiveNotificationButtonClicked>,
    IEventHandler<InAppNotificationHyperlinkClicked>,
    IEventHandler<InAppInteractiveNotificationCloseClicked>
{
    /// <summary>
    /// Assembly used when a Message action's Parameters name a class with no ",Assembly" part.
    /// </summary>
    private const string PublishedActionMessageAssembly = "LorbeRel.Core";
    private readonly IEventFacade _eventFacade;
    private readonly IInAppNotificationService _inAppNotificationService;
    private readonly ILogger<InAppNotificationManager> _log;
    private readonly IBrowser _browser;
    private readonly INotificationCenterClient _notificationCenterClient;
    private readonly ITrustPassUrlProvider _trustPassUrlProvider;
    private readonly INavigator _navigator;
    private readonly ICommandSource _commandSource;

    public InAppNotificationManager(
        IEventFacade eventFacade,
        IInAppNotificationService inAppNotificationService,
        IBrowser browser,
        INotificationCenterClient notificationCenterClient,
        ITrustPassUrlProvider trustPassUrlProvider,
        ICommandSource commandSource,
        ILogger<InAppNotificationManager> log,
        INavigator navigator)
    {
        _eventFacade = eventFacade;
        _inAppNotificationService = inAppNotificationService;
        _browser = browser;
        _notificationCenterClient = notificationCenterClient;
        _trustPassUrlProvider = trustPassUrlProvider;
        _commandSource = commandSource;
        _log = log;
        _navigator = navigator;
    }

    public Task Handle(InAppSingleNotificationStateChanged message, CancellationToken token)
    {
        _log.LogInformation("Updating single notification");
        _inAppNotificationService.UpdateNotification(message.Notification);
        // Fire-and-forget publish: the handler returns without waiting for listeners.
        _eventFacade.PublishAndForget(new InAppNotificationUpdated(message.Notification), token);

        return Task.CompletedTask;
    }

    public Task Handle(InAppNotificationsStateChanged message, CancellationToken token)
    {
        _log.LogInformation("Updating notifications");
        // Only stores each notification; no InAppNotificationUpdated is published for this bulk
        // change, unlike the single-notification handler above.
        foreach (var notification in message.Notifications)
        {
            _inAppNotificationService.UpdateNotification(notification);
        }

        return Task.CompletedTask;
    }

    public Task Handle(InAppInteractiveNotificationClicked message, CancellationToken token)
    {
        return HandleInteractiveNotificationClick(message, token);
    }

    public Task Handle(NotificationCenterInteractiveNotificationButtonClicked message, CancellationToken token)
    {
        // The notification-center button message is passed on as
        // InAppInteractiveNotificationClicked, so it takes the same source-based switch as a popup
        // or preview click.
        return HandleInteractiveNotificationClick(message, token);
    }

    private async Task HandleInteractiveNotificationClick(InAppInteractiveNotificationClicked message, CancellationToken token)
    {
        var notification = message.Notification;
        _log.LogInformation("Notification interaction received. Type = {notificationType}", notification?.Type);

        switch(message.NotificationSource)
        {
            // Popup clicks run the action carried in the message, not the notification's first
            // action, and mark the notification Read rather than Opened.
            case InAppInteractiveNotificationClickedSource.Popup:
                await ExecuteNotificationDetailsAction(message.NotificationActionRequested, notification);
                break;
            case InAppInteractiveNotificationClickedSource.Preview:
                // A preview click with no notification does nothing here and skips the shared
                // steps below.
                if (notification != null)
                {
                    // Awaited, so the preview is cleared before the notification's action runs.
                    await _eventFacade.PublishAsync(new InAppNotificationPreviewClearMessage(notification.MessageId), token);
                    await ExecuteNotificationAction(notification, message.NotificationSource);
                }
                else
                {
                    return;
                }
                break;
            case InAppInteractiveNotificationClickedSource.NotificationCenter:
            case InAppInteractiveNotificationClickedSource.Header:
                // Notification center and header share the Opened path; the source is passed on so
                // that the Details branch knows to send the ExpandedInNC acknowledgement.
                await ExecuteNotificationAction(notification, message.NotificationSource);
                break;
                default:
                    // An unrecognised source throws before anything is stored or published.
                    throw new ArgumentOutOfRangeException();
        }

        // Runs after the switch so that the state set on the action path (Read or Opened, plus
        // Tracked) is stored and broadcast.
        _inAppNotificationService.UpdateNotification(notification);
        _eventFacade.PublishAndForget(new InAppNotificationUpdated(notification), token);
        
        // With DeleteOnInteraction set, the notification is removed from the service and the popup
        // is closed, after the update event has already been sent.
        if(notification.DeleteOnInteraction)
        {
            _inAppNotificationService.RemoveNotification(notification);
            await _eventFacade.PublishAsync(new CloseInAppNotificationPopup(), token);
        }
    }

    public async Task Handle(InAppInteractiveNotificationCloseClicked notification, CancellationToken cancellationToken)
    {
        // Only the first close action runs; a missing AppNotification or CloseActions yields null,
        // ExecuteAction then does nothing, and the notification is still stored and the update
        // published.
        await ExecuteAction(notification.Notification.AppNotification?.CloseActions?.FirstOrDefault());
        _inAppNotificationService.UpdateNotification(notification.Notification);
        _eventFacade.PublishAndForget(new InAppNotificationUpdated(notification.Notification), cancellationToken);
    }

    public async Task Handle(InAppInteractiveNotificationDismissed message, CancellationToken token)
    {
        var notification = message.Notification;
        // Dismissal expires the notification at once by setting Expiry to the current UTC time,
        // then stores it and announces the expiry by Id.
        notification.AppNotification.Expiry = DateTime.UtcNow;
        _inAppNotificationService.UpdateNotification(notification);
        await _eventFacade.PublishAsync(new InAppNotificationExpired(notification.Id), token);
    }

    public Task Handle(InAppNotificationHyperlinkClicked notification, CancellationToken cancellationToken)
    {
        // The analytics event is published without waiting; the browser's open task is what the
        // caller awaits.
        _eventFacade.PublishAndForget(new NotificationCenterInteractiveNotificationHyperlinkClicked(notification.AnalyticsKey), cancellationToken);
            
        return _browser.Open(notification.Link);
    }

    private async Task ExecuteNotificationDetailsAction(InAppNotificationAction requestedAction, InAppNotificationData notification)
    {
        notification.State = InAppNotificationState.Read;

        // The inferred type picks the branch; a null action gives null and falls to default, which
        // throws, as does any type other than WebUrl, DeepLink or Message.
        switch (GetActionType(requestedAction))
        {
            case InAppNotificationActionType.WebUrl:
                // WebUrl uses the notification's Trusted flag, while DeepLink and Message go
                // through ExecuteAction with trusted left false.
                await OpenWebUrl(requestedAction, notification.Trusted);
                break;
            case InAppNotificationActionType.DeepLink:
            case InAppNotificationActionType.Message:
                await ExecuteAction(requestedAction);

                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    private static InAppNotificationActionType? GetActionType(InAppNotificationAction action)
    {
        if (action is not null && action.ActionType == InAppNotificationActionType.Unknown)
        {
            if (action.Parameters.StartsWith("lorberel://"))
            {
                return InAppNotificationActionType.DeepLink;
            }
            else
            {
                return InAppNotificationActionType.WebUrl;
            }
        }
        return action?.ActionType;
    }

    /// <summary>
    /// trusted defaults to false, so callers that omit it never request a TrustPass URL.
    /// </summary>
    private async Task ExecuteAction(InAppNotificationAction? action, bool trusted = false)
    {
        if (action is null)
        {
            return;
        }

        // Switches on the stored ActionType, not on the type GetActionType infers.
        switch (action.ActionType)
        {
            case InAppNotificationActionType.Webpage:
                await OpenWebUrl(action, trusted).ConfigureAwait(false);
                break;
            case InAppNotificationActionType.App:
                await NavigateTo(action.Parameters).ConfigureAwait(false);
                break;
            case InAppNotificationActionType.Message:
                await Command(CreateActionMessage(action.Parameters)).ConfigureAwait(false);
                break;
            default:
                if (action.Parameters.StartsWith("lorberel://"))
                {
                    await _eventFacade.PublishAsync(
                        new DeepLinkCalled(new Uri(action.Parameters))).ConfigureAwait(false);
                }
                else
                {
                    _log.LogWarning("Unsupported In app notification parameter: [{Parameters}]", action.Parameters);
                }

                break;
        }
    }

    private Task NavigateTo(string parameters)
        => _navigator.Navigate(parameters);

    private async Task OpenWebUrl(InAppNotificationAction action, bool trusted)
    {
        // Parameters must hold an absolute URI, or the Uri constructor throws.
        var actionUri = new Uri(action.Parameters);
        // Trusted notifications get the URL rewritten by the TrustPass provider; the others open
        // the parsed URI as it is.
        var url = trusted
            ? await _trustPassUrlProvider.GetUrlWithTrustPass(actionUri.ToString())
            : actionUri;
        await _browser.Open(url.ToString());
    }

    /// <summary>
    /// Sets the state to Opened and sends the OpenedInLorbeRel acknowledgement once; the Tracked
    /// check prevents duplicate acknowledgements on repeat clicks.
    /// </summary>
    private async Task ExecuteNotificationAction(
        InAppNotificationData notification,
        InAppInteractiveNotificationClickedSource sourceType)
    {
        notification.State = InAppNotificationState.Opened;
        if (!Equals(notification.Tracked, LorbeRel.Core.Models.NotificationCenter.AckTrackTypes.OpenedInLorbeRel))
        {
            notification.Tracked = LorbeRel.Core.Models.NotificationCenter.AckTrackTypes.OpenedInLorbeRel;
            _notificationCenterClient.SendUserAck(notification.MessageId, notification.Tracked);
        }

        // Type picks the path; when Type is neither Action nor Details, the event type decides
        // instead, and any other event type does nothing beyond the acknowledgement above.
        switch (notification.Type)
        {
            case InAppNotificationType.Action:
                // Only the first action runs, with the notification's Trusted flag; a missing list
                // gives null, and then nothing happens.
                await ExecuteAction(
                    notification.AppNotification.Actions?.FirstOrDefault(),
                    notification.Trusted);
                break;

            case InAppNotificationType.Details:
                await _eventFacade.PublishAsync(new InAppNotificationDetailsRequested(notification));

                // Preview clicks request details but send no ExpandedInNC acknowledgement and no
                // DetailsOpened event.
                if (sourceType is InAppInteractiveNotificationClickedSource.NotificationCenter
                    or InAppInteractiveNotificationClickedSource.Header)
                {
                    _notificationCenterClient.SendUserAck(
                        notification.MessageId,
                        LorbeRel.Core.Models.NotificationCenter.AckTrackTypes.ExpandedInNC);

                    _eventFacade.PublishAndForget(new InAppNotificationDetailsOpened(notification, sourceType));
                }

                break;

            default:
                switch (notification.InAppNotificationType)
                {
                    case LorbeRel.Core.Models.NotificationCenter.Contracts.InAppNotificationEventType.BasicNotification:
                        await _eventFacade.PublishAsync(new InAppNotificationDetailsRequested(notification));

                        if (sourceType is InAppInteractiveNotificationClickedSource.NotificationCenter
                            or InAppInteractiveNotificationClickedSource.Header)
                        {
                            _notificationCenterClient.SendUserAck(
                                notification.MessageId,
                                LorbeRel.Core.Models.NotificationCenter.AckTrackTypes.ExpandedInNC);

                            _eventFacade.PublishAndForget(new InAppNotificationDetailsOpened(notification, sourceType));
                        }

                        break;

                    case LorbeRel.Core.Models.NotificationCenter.Contracts.InAppNotificationEventType.ActionNotification:
                        await ExecuteAction(
                            notification.AppNotification.Actions?.FirstOrDefault(),
                            notification.Trusted);
                        break;
                }

                break;
        }
    }

    /// <summary>
    /// Splits "Class,Assembly" on commas, for example "A.B.C,Lib" gives ("A.B.C", "Lib"), while
    /// "A.B.C" alone falls back to the LorbeRel.Core assembly.
    /// </summary>
    private static (string, string) GetFullPathClassNameAndAssembly(string parameters)
    {
        // Split on ',' without trimming, so "A.B.C, Lib" keeps the leading space in " Lib"; fields
        // after the second are ignored, and index 0 always exists because Split returns at least
        // one item.
        var paramArray = parameters.Split(',');
        var fullPathClassName = paramArray[0];
        var assembly = paramArray.Length > 1 ? paramArray[1] : PublishedActionMessageAssembly;

        return (fullPathClassName, assembly);
    }

    /// <summary>
    /// A Message action names the message type in Parameters ("Class,Assembly"); the group builds
    /// LorbeRel.Core into this assembly, so a type the named assembly does not give is looked up here.
    /// </summary>
    private static object? CreateActionMessage(string parameters)
    {
        var (fullPathClassName, assembly) = GetFullPathClassNameAndAssembly(parameters);
        // Type.GetType returns null rather than throwing when a name does not resolve, which lets
        // the bare-name lookup act as the fallback.
        var messageType = Type.GetType($"{fullPathClassName}, {assembly}") ?? Type.GetType(fullPathClassName);

        // The resolved type needs a public parameterless constructor; an unresolved type yields
        // null, which Command logs as an empty command.
        return messageType is null ? null : Activator.CreateInstance(messageType);
    }
    
    private async Task Command(object? commandToSend)
    {
        try
        {
            if (commandToSend == null)
            {
                _log.LogWarning("Command empty in notification");
                return;
            }

            // CancellationToken.None means the handler's token cannot cancel the command.
            await _commandSource.Command(commandToSend, CancellationToken.None).ConfigureAwait(false);
        }
        catch (Exception e)
        {
            _log.LogError(e, "Could not send command");
        }
    }
}
