/*
 * View model for an incoming file transfer awaiting the user's answer. A single file can be
 * accepted in place, while several files are reviewed in a preview instead; accepting, previewing
 * and cancelling are all expressed as events published on the shared facade.
 */
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using LorbeRel.Application.ViewModels.FileSharing.Messages;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Messages.FileSharing;
using LorbeRel.Core.Messages.Header;
using LorbeRel.Core.Messages.InAppNotifications;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Resources;
using LorbeRel.Application.Localization.Extensions;

namespace LorbeRel.Application.ViewModels.InAppNotifications.Models;

public class DalroFenInAppNotificationPending : DalroFenInAppNotificationBase
{
    private readonly BrareVan.Communication.InProcess.IEventFacade _eventFacade;
    private readonly string _deviceIp;

    public DalroFenInAppNotificationPending(
        BrareVan.Communication.InProcess.IEventFacade eventFacade,
        DalroFenNotification notificationData)
        : base(notificationData)
    {
        _eventFacade = eventFacade;
        _deviceIp = notificationData.DeviceIp;
        HasAnyHistory = notificationData.HasHistory;
        NotificationData = notificationData;
        IsNotificationShown = notificationData.IsNotificationShown;
        // The prompt wording follows the same single-versus-multiple split as FileId.
        TranslationSingleOrMultipleFiles = FileId is null
            ? TranslationKeys.DalroFenFilesWants.GetEnumValue()
            : TranslationKeys.DalroFenFileWants.GetEnumValue();
    }

    public bool HasAnyHistory { get; }

    public string TranslationSingleOrMultipleFiles { get; }

    public async Task AcceptOrReviewTransfer(bool alwaysAcceptFiles)
    {
        // The always-accept request for the sending device's IP is published and awaited before
        // the accept or preview messages.
        if (alwaysAcceptFiles)
        {
            await _eventFacade.PublishAsync(new MeshnetAllowAlwaysAcceptFilesMessage(_deviceIp));
        }

        // A single file is accepted directly and a transfer change is announced; the method
        // returns here without closing the popup.
        if (FileId is not null)
        {
            await _eventFacade.PublishAsync(new DalroFenAcceptFileTransfer(TransferId, FileId));
            await _eventFacade.PublishAsync(new FileTransferChange(TransferId));
            return;
        }

        // Several files: the popup is closed first, then the preview for the device opens;
        // DeviceDisplayName is asserted non-null on this path.
        await _eventFacade.PublishAsync(new CloseInAppNotificationPopup());
        await _eventFacade.PublishAsync(new FileSharingPreviewFiles(_deviceIp, DeviceDisplayName!));
    }

    public async Task CancelTransfer()
    {
        // The change notice is published only after the cancel publish has completed.
        await _eventFacade.PublishAsync(new DalroFenCancelTransfer(TransferId));
        await _eventFacade.PublishAsync(new FileTransferChange(TransferId));
    }
}
