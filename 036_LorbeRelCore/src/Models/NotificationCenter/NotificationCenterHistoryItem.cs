/*
 * Stores one delivered notification-center message with its topic, payload text and
 * acknowledgement tracking, plus a delivery time stamped at construction. Equals compares Id,
 * Topic, payload and Tracked.
 */
using System;

namespace LorbeRel.Core.Models.NotificationCenter;

public class NotificationCenterHistoryItem
{
    /// <summary>
    /// Leaves the string properties null despite their null-forgiving defaults, for setters or a
    /// deserializer to fill.
    /// </summary>
    public NotificationCenterHistoryItem()
    {
    }

    public NotificationCenterHistoryItem(Guid id, string message, string topic)
    {
        Id = id;
        NotificationCenterPayload = message;
        Topic = topic;
        // Local time, not UTC, so stored dates follow the machine's time zone.
        DeliveryDate = DateTime.Now;
        Tracked = AckTrackTypes.None;
    }

    public DateTime DeliveryDate { get; set; }

    public string Topic { get; set; } = null!;

    public AckTrackTypes Tracked { get; set; }

    public string NotificationCenterPayload { get; set; } = null!;

    public Guid Id { get; set; }

    public override bool Equals(object? obj)
    {
        return obj is NotificationCenterHistoryItem other
            && Equals(Id, other.Id)
            && Equals(Topic, other.Topic)
            && Equals(NotificationCenterPayload, other.NotificationCenterPayload)
            && Equals(Tracked, other.Tracked);
    }

    /// <summary>
    /// DeliveryDate is left out here as in Equals, so equal items give the same hash for
    /// dictionary and set lookups.
    /// </summary>
    public override int GetHashCode()
    {
        return (Id, Topic, Tracked, NotificationCenterPayload).GetHashCode();
    }
}
