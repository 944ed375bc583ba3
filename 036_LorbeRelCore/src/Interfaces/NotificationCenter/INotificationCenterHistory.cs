/*
 * Declares a store of notification history items keyed by Guid; paging Get defaults to every item
 * from the start, and clearing is marked by string message id.
 */
using System;
using LorbeRel.Core.Models.NotificationCenter;

namespace LorbeRel.Core.Interfaces.NotificationCenter
{
    public interface INotificationCenterHistory
    {
        void Add(NotificationCenterHistoryItem historyItem);
        NotificationCenterHistoryItem[] Get(int limit = int.MaxValue, int skip = 0);
        NotificationCenterHistoryItem GetById(Guid id);
        void Update(NotificationCenterHistoryItem historyItem);
        void DeleteById(Guid id);
        void DeleteAll();
        void MarkHistoryItemAsCleared(string messageId);
        void DisposeDatabase();
    }
}
