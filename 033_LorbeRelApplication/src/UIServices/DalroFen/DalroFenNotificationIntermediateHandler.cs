/*
 * Handles four in-process events raised from file-sharing notifications and turns them into
 * service calls, notification cleanup and navigation. The cancel and accept handlers both look up
 * the transfer's session and act only when its root is pending or paused by request, so
 * notifications for unknown or already settled transfers do nothing. The history handler only
 * navigates. The preview handler shows the shell, the history page and a sharing dialog, but only
 * while the device still has pending incoming sessions.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.DalroFen;
using BrareVan.DalroFen.Common;
using BrareVan.DalroFen.Entities.Sessions;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using LorbeRel.Application.UIServices.Navigation;
using LorbeRel.Application.ViewModels;
using LorbeRel.Application.ViewModels.FileSharing;
using LorbeRel.Application.ViewModels.FileSharing.Messages;
using LorbeRel.Application.ViewModels.Meshnet;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.ToastNotifications;
using LorbeRel.Core.Messages.FileSharing;
using LorbeRel.Core.Messages.InAppNotifications;
using LorbeRel.Core.Messages.Tray;
using LorbeRel.Resources;

namespace LorbeRel.Application.UIServices.DalroFen;

public class DalroFenNotificationIntermediateHandler :
    IEventHandler<DalroFenCancelTransfer>,
    IEventHandler<DalroFenAcceptFileTransfer>,
    IEventHandler<DalroFenShowFileTransferHistory>,
    IEventHandler<FileSharingPreviewFiles>
{
    private readonly ITransfersEntities _transfersEntities;
    private readonly IDalroFenServiceApp _dalroFenService;
    private readonly IEventFacade _eventFacade;
    private readonly INavigator _navigator;
    private readonly IActionCenterNotificationManager _actionCenterNotificationNotificationManager;

    public DalroFenNotificationIntermediateHandler(
        ITransfersEntities transfersEntities,
        IDalroFenServiceApp dalroFenService,
        IEventFacade eventFacade,
        INavigator navigator,
        IActionCenterNotificationManager actionCenterNotificationManager)
    {
        _transfersEntities = transfersEntities;
        _dalroFenService = dalroFenService;
        _eventFacade = eventFacade;
        _navigator = navigator;
        _actionCenterNotificationNotificationManager = actionCenterNotificationManager;
    }

    public Task Handle(DalroFenCancelTransfer notification, CancellationToken ct)
    {
        // A missing session gives null here, which matches neither status below, so the handler
        // returns without calling the service.
        var transferState = _transfersEntities.GetSession(notification.Transfer)?.Root.State;
        var isAwaiting = transferState is SessionNodeStatus.Pending 
            or SessionNodeStatus.OkPausedByRequest;
        
        if (isAwaiting)
        {
            _dalroFenService.CancelTransfer(notification.Transfer);
            // Removes the action-center notification, using the transfer identifier's string form
            // as its key.
            _actionCenterNotificationNotificationManager.RemoveNotification(notification.Transfer.ToString());
            // Signals that transfers changed. The returned task is not awaited, so the handler
            // completes without waiting for subscribers.
            _eventFacade.PublishAsync(new FileTransferChange(), ct);
        }

        return Task.CompletedTask;
    }

    public Task Handle(DalroFenAcceptFileTransfer notification, CancellationToken ct)
    {
        // Same gate as cancellation: an unknown session or a root that is neither pending nor
        // paused by request leaves the transfer untouched.
        var transferState = _transfersEntities.GetSession(notification.TransferIdentifier)?.Root.State;
        var isAwaiting = transferState is SessionNodeStatus.Pending 
            or SessionNodeStatus.OkPausedByRequest;
        
        if (isAwaiting)
        {
            // Accepts only the one file named by the notification within that transfer, wrapped as
            // a single-entry batch.
            _dalroFenService.AcceptTransfers(new[]
            {
                new AcceptTransferInfo(
                    notification.TransferIdentifier,
                    new[] { notification.FileId })
            });
        }

        return Task.CompletedTask;
    }

    public async Task Handle(DalroFenShowFileTransferHistory notification, CancellationToken ct)
    {
        await _navigator.NavigateToFileSharingHistory(ct);
    }
    
    public async Task Handle(FileSharingPreviewFiles notification, CancellationToken ct)
    {
        // Nothing happens unless the device at DeviceIp has at least one pending incoming session
        // for the user.
        if (_transfersEntities.GetUserIncomingPendingSessions(notification.DeviceIp).Any())
        {
            // Steps are awaited in order: the shell is shown, the history page is navigated to,
            // and only after that is the dialog for this device published.
            await _eventFacade.PublishAsync(new ShowShell(), ct);
            await _navigator.NavigateToFileSharingHistory(ct);
            await _eventFacade.PublishAsync(
                new ShowFileSharingDialog(notification.DeviceIp, notification.DeviceDisplayName), ct);
        }
    }
}
