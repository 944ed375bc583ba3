/*
 * Event identifying an expired notification by Guid; its property stays settable after
 * construction.
 */
namespace LorbeRel.Core.Messages.InAppNotifications;

using System;
using BrareVan.Communication.InProcess;

public sealed class InAppNotificationExpired(Guid expiredNotificationGuid) : IBaseEvent
{
    public Guid ExpiredNotificationGuid { get; set; } = expiredNotificationGuid;
}
