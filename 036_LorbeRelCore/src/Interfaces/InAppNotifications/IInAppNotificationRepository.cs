/*
 * Persists InAppNotificationData records with add, insert, filtered reads, update, and deletion by
 * id or in bulk. It is IDisposable and also offers DisposeDatabase and DropObsoleteRows for
 * storage upkeep.
 */
using System;
using BrareVan.LorbeRel.Notifications.Contracts;
using LorbeRel.Core.Models.InAppNotifications;

namespace LorbeRel.Core.Interfaces.InAppNotifications;

public interface IInAppNotificationRepository : IDisposable
{
    public void Add(InAppNotificationData historyItem);

    /// <summary>
    /// Unlike Add, Insert returns an InAppNotificationData, so the caller gets a record back.
    /// </summary>
    public InAppNotificationData Insert(InAppNotificationData inAppNotificationData);

    public InAppNotificationData[] Get(InAppNotificationDataFilter filter);

    /// <summary>
    /// Takes the same filter type as Get but returns a single record rather than an array.
    /// </summary>
    public InAppNotificationData GetByMessageId(InAppNotificationDataFilter filter);

    public void Update(InAppNotificationData inAppNotificationData);

    public void DeleteById(Guid id);

    public void DeleteAll();

    public void DisposeDatabase();

    public void DropObsoleteRows();
}
