/*
 * Wraps a pending file-transfer notification for display. The constructor copies its file, device,
 * history and creation-time values once into read-only properties, and the accept and cancel
 * commands pass straight through to the wrapped notification. No property raises a change
 * notification, so the view only ever sees the values present at construction.
 */
using System.Threading.Tasks;
using LorbeRel.Application.ViewModels.InAppNotifications.Models;
using Caliburn.Micro;
using System;
using LorbeRel.Resources;
using LorbeRel.Application.Localization.Extensions;

namespace LorbeRel.Application.ViewModels.InAppNotifications.PreviewNotifications;

public class DalroFenInAppNotificationPreviewViewModel : PropertyChangedBase
{
    private readonly DalroFenInAppNotificationPending _dalroFenInAppNotification;

    public DalroFenInAppNotificationPreviewViewModel(DalroFenInAppNotificationPending melranexNotification)
    {
        _dalroFenInAppNotification = melranexNotification;
        // A null FileId is read as a transfer of several files, and this flag then picks which
        // translated sentence is shown below.
        IsMultipleFiles = _dalroFenInAppNotification.FileId is null;
        Size = _dalroFenInAppNotification.Size;
        FileExtension = _dalroFenInAppNotification.FileExtension;
        FullFileName = _dalroFenInAppNotification.FullFileName;
        DisplayFileName = _dalroFenInAppNotification.DisplayFileName;
        TranslationSingleOrMultipleFiles = IsMultipleFiles
            ? TranslationKeys.NotificationContentDalroFenPendingManyFiles.GetEnumValue()
            : TranslationKeys.NotificationContentDalroFenPendingOneFile.GetEnumValue();
        DeviceDisplayName = _dalroFenInAppNotification.DeviceDisplayName;
        HasAnyHistory = _dalroFenInAppNotification.HasAnyHistory;
        CreatedTime = melranexNotification.CreationTime;
    }

    public string TranslationSingleOrMultipleFiles { get; }
    public string FileExtension { get; }
    public string FullFileName { get; }

    public string DisplayFileName { get; }

    public long Size { get; }

    public bool IsMultipleFiles { get; }

    public bool HasAnyHistory { get; }

    public DateTime CreatedTime { get; }

    public string DeviceDisplayName { get; }

    /// <summary>
    /// Returns an already completed task, so showing this preview changes no state on the wrapped
    /// notification.
    /// </summary>
    public Task ChangeStateToShown()
    {
        return Task.CompletedTask;
    }

    /// <summary>
    /// The flag is passed through unchanged, and the wrapped notification decides what accepting or
    /// reviewing means.
    /// </summary>
    public async Task AcceptOrReviewTransfer(bool alwaysAcceptFiles)
    {
        await _dalroFenInAppNotification.AcceptOrReviewTransfer(alwaysAcceptFiles);
    }

    public async Task CancelTransfer()
    {
        await _dalroFenInAppNotification.CancelTransfer();
    }
}
