/*
 * Event arguments pairing a topic name with the received notification-center payload, both fixed
 * at construction.
 */
using LorbeRel.Core.Models.NotificationCenter.Contracts;

namespace LorbeRel.Core.Models.NotificationCenter;

public class NotificationCenterMessageReceivedArgs(string topic, NotificationCenterPayload notificationCenterPayload)
{
    public string Topic { get; } = topic;

    public NotificationCenterPayload NotificationCenterPayload { get; } = notificationCenterPayload;
}
