/*
 * Carries an in-app notification about a transfer with another device: file names and ids, size,
 * device address and display name, direction and display state. The parameterless constructor
 * leaves these properties at their defaults. The full constructor fills them and also sets
 * inherited notification fields.
 */
using System;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Models.InAppNotifications;
using BrareVan.LorbeRel.Notifications.Contracts;

namespace LorbeRel.Core.Models.Meshnet;

public class DalroFenNotification : InAppNotificationData
{
    public DalroFenNotification()
    {
    }

    public DalroFenNotification(Guid transfer, string magicDns, string deviceIp, long size, string[] filesNames,
        string[] filesIds, bool hasHistory, DateTime createdTime, bool isIncomingTransfer, bool isNotificationShown,
        DalroFenInAppNotificationState notificationState, string deviceDisplayName)
    {
        Transfer = transfer;
        MagicDns = magicDns;
        DeviceIp = deviceIp;
        Size = size;
        FilesNames = filesNames;
        FilesIds = filesIds;
        Created = createdTime;
        // Each instance gets a fresh Id, but MessageId comes from the transfer id, so two
        // notifications for one transfer share a MessageId.
        Id = Guid.NewGuid();
        MessageId = transfer.ToString();
        // State always starts as New, and the notificationState argument goes to the separate
        // NotificationState property.
        State = InAppNotificationState.New;
        HasHistory = hasHistory;
        IsIncomingTransfer = isIncomingTransfer;
        IsNotificationShown = isNotificationShown;
        NotificationState = notificationState;
        DeviceDisplayName = deviceDisplayName;
    }

    public Guid Transfer { get; }

    public string MagicDns { get; }

    public string DeviceIp { get; }

    public long Size { get; }

    public string[] FilesNames { get; }

    public string[] FilesIds { get; }

    public bool HasHistory { get; }

    public bool IsIncomingTransfer { get; }

    public bool IsNotificationShown { get; }

    public DalroFenInAppNotificationState NotificationState { get; }

    public string DeviceDisplayName { get; }
}
