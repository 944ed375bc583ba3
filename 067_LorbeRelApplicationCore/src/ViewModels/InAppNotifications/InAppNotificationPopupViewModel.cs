/*
 * Backs the notification popup list. It subscribes to the event facade in the constructor and
 * unsubscribes only in Close, so its three message handlers stay live until the popup closes.
 * Initialization clears preview notifications, loads the service's notifications into
 * Notifications, then marks the new ones as shown and publishes events for them. Loading and later
 * additions both go through AddNotification: it skips entries without content, applies the icon
 * fallback and wraps the data in an interactive item. An expiry message removes matching items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Application.Core.ViewModels.InAppNotifications.Models;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.InAppNotifications;
using LorbeRel.Core.Messages.InAppNotifications;
using LorbeRel.Core.Messages.Header;
using LorbeRel.Core.Models.InAppNotifications;
using LorbeRel.Core.Models.Notifications.InAppNotifications;
using LorbeRel.Core.Models.Notifications.Other;
using LorbeRel.Shared;
using LorbeRel.Core.Extensions;
using LorbeRel.Application.Core.Services.Theming;
using LorbeRel.EventFacade.Infrastructure;

namespace LorbeRel.Application.Core.ViewModels.InAppNotifications;

public class InAppNotificationPopupViewModel :
    Screen,
    IHandle<InAppNotificationPopupCloseRequestMessage>,
    IHandle<InAppNotificationExpiredMessage>,
    IHandle<NewInAppNotificationAddedMessage>
{
    private readonly IEventFacade _eventFacade;
    private readonly IInAppNotificationService _inAppNotificationService;
    private readonly IThemeManager _themeManager;
    private readonly IInAppNotificationImageFallbackProvider _inAppNotificationImageFallbackProvider;
    private object _popupPlacementTarget;
    private AppTheme _currentTheme;
    /// <summary>
    /// Starts as NaN until the view or a caller sets a value.
    /// </summary>
    private double _maxHeight = double.NaN;
    public IObservableCollection<InAppNotification> Notifications { get; } = new BindableCollection<InAppNotification>();

    public AppTheme CurrentTheme
    {
        get => _currentTheme;
        set => Set(ref _currentTheme, value);
    }

    public object PopupPlacementTarget
    {
        get => _popupPlacementTarget;
        set => Set(ref _popupPlacementTarget, value);
    }

    public double MaxHeight
    {
        get => _maxHeight;
        set => Set(ref _maxHeight, value);
    }

    public InAppNotificationPopupViewModel(object target, IEventFacade eventFacade, IInAppNotificationService inAppNotificationService, IThemeManager themeManager, IInAppNotificationImageFallbackProvider inAppNotificationImageFallbackProvider)
    {
        _popupPlacementTarget = target;
        _eventFacade = eventFacade;
        _inAppNotificationService = inAppNotificationService;
        _themeManager = themeManager;
        _inAppNotificationImageFallbackProvider = inAppNotificationImageFallbackProvider;

        // Subscribing here lets messages arrive even before the popup is initialized or activated.
        _eventFacade.Subscribe(this);
    }

    protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
    {
        // The order matters. UpdateNotificationStates walks Notifications, so it has to run after
        // PopulateNotifications has filled the list.
        await ClearPreviewNotifications();
        PopulateNotifications();
        await UpdateNotificationStates();
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // The theme is read again on every activation, so reopening the popup picks up a theme
        // change.
        CurrentTheme = _themeManager.GetCurrentTheme();
        await base.OnActivateAsync(cancellationToken);
    }

    public async Task Close()
    {
        // The close message is published first. After Unsubscribe, no further handler messages
        // reach this instance.
        await _eventFacade.PublishOnUIThreadAsync(new CloseInAppNotificationPopupMessage());
        _eventFacade.Unsubscribe(this);
        await TryCloseAsync();
    }
        
    private async Task UpdateNotificationStates()
    {
        var tasks = new List<Task>();
        var affectedNotifications = new List<InAppNotificationData>();
        foreach (var vm in Notifications)
        {
            // Only New entries become Shown, but every listed notification gets a shown event. For
            // example, three items with one New give three shown events and one state-changed
            // event listing one item.
            if (vm.NotificationData.State == InAppNotificationState.New)
            {
                vm.NotificationData.State = InAppNotificationState.Shown;
                affectedNotifications.Add(vm.NotificationData);
            }

            tasks.Add(_eventFacade.Publish(new InAppNotificationShown(vm.NotificationData, InAppInteractiveNotificationClickedSource.PopUp, GetNotificationAge(vm.NotificationData))));
        }

        // The state-changed event waits until all shown events have completed. It is skipped when
        // nothing was New.
        await Task.WhenAll(tasks);
        if (affectedNotifications.Count > 0)
        {
            await _eventFacade.Publish(new InAppNotificationsStateChanged(affectedNotifications));
        }
    }
        
    private Task ClearPreviewNotifications()
    {
        return _eventFacade.PublishOnUIThreadAsync(new InAppNotificationPreviewClearMessage());
    }

    public async Task PopNotification(InAppNotification? notification)
    {
        if (notification == null)
        {
            return;
        }

        // Removing the notification is conditional, but the popup closes in every case.
        if (Notifications.Contains(notification))
        {
            Notifications.Remove(notification);
        }

        NotifyOfPropertyChange(nameof(NotificationCount));

        await Close();
    }

    public int NotificationCount => Notifications.Count;
    public bool NotificationsExists => Notifications.Any();
    private void PopulateNotifications()
    {
        var notifications = _inAppNotificationService.GetNotifications();
        foreach (InAppNotificationData notificationData in notifications)
        {
            AddNotification(notificationData);
        }
    }

    private TimeSpan GetNotificationAge(InAppNotificationData notificationData)
    {
        return DateTime.UtcNow - notificationData.Created.ToUniversalTime();
    }

    private void AddNotification(InAppNotificationData notificationData)
    {
        // Entries without an AppNotification are silently left out of the list.
        if (notificationData.AppNotification == null)
        {
            return;
        }

        // This runs before the list item is created, so the item is built from data whose icon has
        // already been adjusted.
        _inAppNotificationImageFallbackProvider.ReplaceIconWithFallbackIfMissing(notificationData);

        var notificationLanguage = notificationData.ChangeInAppNotificationsDataByNotificationType();
        Notifications.Add(new InteractiveInAppNotification(_eventFacade, notificationData, notificationLanguage.Title, notificationLanguage.Body, notificationLanguage.ActionText));
    }

    public async Task HandleAsync(InAppNotificationPopupCloseRequestMessage message, CancellationToken cancellationToken)
    {
        await Close();
    }

    public async Task HandleAsync(InAppNotificationExpiredMessage message, CancellationToken cancellationToken)
    {
        // Removes every item whose data Id matches the expired id. Items with null
        // NotificationData compare as null.
        Notifications.RemoveAll(x => x.NotificationData?.Id == message.ExpiredNotificationGuid);
        NotifyOfPropertyChange(nameof(NotificationsExists));

        // Awaiting a completed task only satisfies the async signature.
        await Task.CompletedTask;
    }

    public async Task HandleAsync(NewInAppNotificationAddedMessage message, CancellationToken cancellationToken)
    {
        // Notifications added here are not marked Shown, and no shown event is published for them.
        AddNotification(message.InAppNotification);
        NotifyOfPropertyChange(nameof(NotificationCount));
        NotifyOfPropertyChange(nameof(NotificationsExists));
        await Task.CompletedTask;
    }
}
