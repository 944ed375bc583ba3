/*
 * Record holding a delivery date, topic, tracking value and string payload, plus the inherited
 * Guid Id; the OrderField attribute names DeliveryDate as its order field.
 */
using System;
using LorbeRel.Core.Models.NotificationCenter;

namespace LorbeRel.Core.Models.LocalDatabase.NotificationCenterStorage
{
    [OrderField("DeliveryDate")]
    public class NotificationCenterHistoryItemDto : LiteDbItem
    {
        public DateTime DeliveryDate { get; set; }

        public string Topic { get; set; }

        public AckTrackTypes Tracked { get; set; }

        public string NotificationCenterPayload { get; set; }
    }
}
