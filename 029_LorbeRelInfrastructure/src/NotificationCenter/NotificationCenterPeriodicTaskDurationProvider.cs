using System;
using LorbeRel.Core.Interfaces.NotificationCenter;

namespace LorbeRel.Infrastructure.NotificationCenter;

/// <summary>
/// The notification center's periodic work (reconnecting a dropped MQTT connection, renewing
/// expired credentials, cleaning up old notifications) runs every 30 minutes. The period is an
/// internal value chosen here.
/// </summary>
public class NotificationCenterPeriodicTaskDurationProvider : INotificationCenterPeriodicTaskDurationProvider
{
    private static readonly TimeSpan PeriodicTaskDuration = TimeSpan.FromMinutes(30);

    public TimeSpan GetPeriodicTaskDuration() => PeriodicTaskDuration;
}
