/*
 * Wraps an event for retrying, stamped with a fresh Guid and a UTC creation time on construction.
 */
using System;
using System.Text.Json.Serialization;
using LorbeRel.Core.Models.Notifications;

namespace LorbeRel.Core.Models.MessageQueue;

public class ActionToRetry
{
    public Guid Guid { get; private set; }
    public Event? Payload { get; set; }

    public HandlerResult? HandlerResult { get; set; }

    private int RetryCount { get; set; }

    public DateTime CreationTime { get; private set; }

    public ActionToRetry()
    {
        Guid = Guid.NewGuid();
        RetryCount = 0;
        CreationTime = DateTime.UtcNow;
    }

    public void IncreaseRetryCount()
    {
        RetryCount++;
    }

    /// <summary>
    /// A null HandlerResult makes the lifted comparison false. With MaxRetryCount 3, counts 0, 1
    /// and 2 allow a retry, and 3 does not.
    /// </summary>
    [JsonIgnore] public bool CanRetry => RetryCount < HandlerResult?.MaxRetryCount;
}
