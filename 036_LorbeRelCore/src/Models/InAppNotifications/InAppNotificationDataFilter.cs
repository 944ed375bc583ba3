/*
 * Filter for a user's stored in-app notifications, built for paging, for one Guid Id or for one
 * MessageId. Paging defaults to everything from the start; the other constructors leave Limit and
 * Skip at zero.
 */
using System;

namespace LorbeRel.Core.Models.InAppNotifications;

public class InAppNotificationDataFilter
{
    public int UserId { get; }
    public int Limit { get; }
    public int Skip { get; }

    public Guid Id { get; }

    public string MessageId { get; }

    public InAppNotificationDataFilter(int userId, int limit = int.MaxValue, int skip = 0)
    {
        UserId = userId;
        Limit = limit;
        Skip = skip;
    }

    public InAppNotificationDataFilter(int userId, Guid id)
    {
        UserId = userId;
        this.Id = id;
    }

    public InAppNotificationDataFilter(int userId, string messageId)
    {
        UserId = userId;
        MessageId = messageId;
    }
}
