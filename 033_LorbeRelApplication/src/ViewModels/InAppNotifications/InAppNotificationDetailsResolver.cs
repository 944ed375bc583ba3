/*
 * Opens or updates the notification details popup when an InAppNotificationDetailsRequested event
 * arrives. If the shared container is already active, the request replaces the shown details
 * screen unless it is the same notification, and a minimized window is brought back to normal.
 * Otherwise a new details screen is set first and the popup is shown afterwards. The kind of
 * details screen depends on whether the notification carries dynamic body content.
 */
using BrareVan.LorbeRel.Common.Extensions;
using LorbeRel.Application.UIServices.Navigation.Dialog;
using LorbeRel.Application.ViewModels.InAppNotifications;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.DateTimeProvider;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Messages.InAppNotifications;
using BrareVan.LorbeRel.Notifications.Contracts;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Models.InAppNotifications;
using IEventFacade = LorbeRel.Core.Interfaces.IEventFacade;

namespace LorbeRel.Application.ViewModels.InAppNotifications;

public class InAppNotificationDetailsResolver : 
    IUiEventHandler<InAppNotificationDetailsRequested>
{
    private readonly IEventFacade _eventFacade;
    private readonly InAppNotificationDetailsContainerViewModel _detailsContainerViewModel;
    private readonly IDialogService _dialogService;
    private readonly IDateTimeProvider _dateTimeProvider;

    public InAppNotificationDetailsResolver(IEventFacade eventFacade,
        InAppNotificationDetailsContainerViewModel detailsContainerViewModel,
        IDialogService dialogService,
        IDateTimeProvider dateTimeProvider)
    {
        _eventFacade = eventFacade;
        _detailsContainerViewModel = detailsContainerViewModel;
        _dialogService = dialogService;
        _dateTimeProvider = dateTimeProvider;
    }

    public async Task Handle(InAppNotificationDetailsRequested message, CancellationToken cancellationToken)
    {
        if (_detailsContainerViewModel.IsActive)
        {
            await ChangeToDifferentDetailsVm(message.Notification);
            _detailsContainerViewModel.RaiseMinimizedWindow();
        }
        else
        {
            await _detailsContainerViewModel.SetNotificationDetailsVm(GetInAppNotificationDetailsViewModel(message.Notification));
            // The popup task goes to SafeIgnore instead of being awaited, so Handle returns while
            // the popup stays open.
            _dialogService.ShowPopup(_detailsContainerViewModel).SafeIgnore();
        }
    }

    private async Task ChangeToDifferentDetailsVm(InAppNotificationData notificationData)
    {
        // An active container has had a details screen set, so Details is taken as non-null.
        // Requesting the same notification again keeps the current screen, its activation time and
        // its subscriptions.
        if (_detailsContainerViewModel.Details!.NotificationData.EqualsById(notificationData))
        {
            return;
        }

        await _detailsContainerViewModel.SetNotificationDetailsVm(GetInAppNotificationDetailsViewModel(notificationData));
    }

    private IInAppNotificationDetails GetInAppNotificationDetailsViewModel(InAppNotificationData notification)
    {
        // Only the dynamic screen receives the date-time provider; the plain one reads
        // DateTime.UtcNow directly.
        return notification.AppNotification?.DynamicMainBodyContent != null 
            ? new InAppDynamicNotificationDetailsViewModel(notification, _eventFacade, _dateTimeProvider) 
            : new InAppNotificationDetailsViewModel(notification, _eventFacade);
    }
}
