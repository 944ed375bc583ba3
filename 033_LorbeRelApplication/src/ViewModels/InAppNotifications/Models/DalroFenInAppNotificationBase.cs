/*
 * Shared base for file-transfer notifications that turns a DalroFenNotification into display
 * fields: file name, extension, size, sending device and transfer ids.
 */
using System.Linq;
using BrareVan.LorbeRel.Notifications.Contracts;
using LorbeRel.Application.Extensions;
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Resources;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Core.Models.InAppNotifications;

namespace LorbeRel.Application.ViewModels.InAppNotifications.Models;

public abstract class DalroFenInAppNotificationBase : NotificationBase
{
    public DalroFenInAppNotificationBase(DalroFenNotification notificationData) : base(notificationData)
    {
        FullFileName = notificationData.FilesNames?.FirstOrDefault() ?? string.Empty;
        DeviceDisplayName = notificationData.DeviceDisplayName;

        // FileId is set only when exactly one file id is present; a null array, no ids or several
        // ids leave it null, which marks the notification as multi-file.
        if (notificationData.FilesIds?.Length == 1)
        {
            FileId = notificationData.FilesIds[0];
        }

        Size = notificationData.Size;
        // With no single file id there is no one name to show, so the extension is empty and the
        // display name falls back to the generic translated file label; with one file the name is
        // split by the safe extension helpers.
        FileExtension = FileId is null ? string.Empty : FullFileName.ToExtensionSafe();
        DisplayFileName = FileId is null ? TranslationKeys.DalroFenFile.GetEnumValue() : FullFileName
            .ToFileNameWithoutExtensionSafe();
        CreationTime = notificationData.Created;
        IsNotificationShown = State == InAppNotificationState.Shown;
        Id = notificationData.Id;
        DeviceIp = notificationData.DeviceIp;
        TransferId = notificationData.Transfer;
    }

    public string FileExtension { get; }

    public string FullFileName { get; }

    public string DisplayFileName { get; }

    public long Size { get; }

    public string DeviceIp { get; }

    public string? FileId { get; }

    public string? DeviceDisplayName { get; }

    public bool IsMultipleFiles
    {
        get => FileId is null;
    }
}
