/*
 * Answers show-details requests by reusing one injected details container. If the container is
 * already active, it swaps in a new details screen, unless the notification has the same id, and
 * then restores a minimized window. Otherwise it builds a details screen and places it in the
 * container. It then asks, on the UI thread, for the container to be shown as a popup window.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Application.Core.Messages.Popups;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Messages.InAppNotifications;
using LorbeRel.Core.Models.InAppNotifications;
using LorbeRel.Shared;
using LorbeRel.EventFacade.Infrastructure;

namespace LorbeRel.Application.Core.ViewModels.InAppNotifications;

public class InAppNotificationDetailsResolver : IHandle<ShowInAppNotificationDetailsMessage>
{
    private readonly IEventFacade _eventFacade;
    private readonly InAppNotificationDetailsContainerViewModel _detailsContainerViewModel;

    public InAppNotificationDetailsResolver(
        IEventFacade eventFacade,
        InAppNotificationDetailsContainerViewModel detailsContainerViewModel
        )
    {
        _eventFacade = eventFacade;
        _eventFacade = eventFacade;
        _detailsContainerViewModel = detailsContainerViewModel;
    }

    public async Task HandleAsync(ShowInAppNotificationDetailsMessage message, CancellationToken cancellationToken)
    {
        // If the container is active, its window is already open, so the content is updated in
        // place rather than opening a second window.
        if (_detailsContainerViewModel.IsActive)
        {
            await ChangeToDifferentDetailsVm(message.Notification);
            _detailsContainerViewModel.RaiseMinimizedWindow();
            return;
        }
        var vm = new InAppNotificationDetailsViewModel(message.Notification, _eventFacade);
        await _detailsContainerViewModel.SetNotificationDetailsVm(vm);
        // The publish is not awaited; its task goes to SafeIgnore, so this handler returns without
        // waiting for the window.
        _eventFacade.PublishOnUIThreadAsync(new ShowPopupWindowMessage(_detailsContainerViewModel, false)).SafeIgnore();
    }

    private async Task ChangeToDifferentDetailsVm(InAppNotificationData notificationData)
    {
        // When the same notification is requested again, the current screen is kept. Swapping it
        // would deactivate the old screen, which publishes a closed event, and activate a new one,
        // which publishes a shown event, for no visible change.
        if (_detailsContainerViewModel.DetailsViewModel.NotificationData.EqualsById(notificationData))
        {
            return;
        }
        await _detailsContainerViewModel.SetNotificationDetailsVm(
            new InAppNotificationDetailsViewModel(notificationData, _eventFacade)
        );
    }
}
