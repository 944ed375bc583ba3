/*
 * Supplies the notification center periodic task's duration as a TimeSpan.
 */
using System;

namespace LorbeRel.Core.Interfaces.NotificationCenter
{
    public interface INotificationCenterPeriodicTaskDurationProvider
    {
        TimeSpan GetPeriodicTaskDuration();
    }
}
