/*
 * Holds the heartbeat schedule: one periodic task built once with a six-hour interval, that same
 * interval on request, and a five-minute delay before the first heartbeat.
 */
using System;
using LorbeRel.Core.PeriodicTasks;

namespace LorbeRel.Infrastructure.Analytics
{
    public class HeartbeatTaskProvider : IHeartbeatTaskProvider
    {
        private readonly IPeriodicTask _periodicTask;

        private readonly TimeSpan _heartbeatInterval;

        public HeartbeatTaskProvider(IPeriodicTaskFactory periodicTaskFactory)
        {
            _heartbeatInterval = TimeSpan.FromHours(6);
            // The task is created once here, so every GetPeriodicTask call returns the same
            // instance.
            _periodicTask = periodicTaskFactory.Create(_heartbeatInterval);
        }

        public IPeriodicTask GetPeriodicTask()
        {
            return _periodicTask;
        }

        public TimeSpan GetHeartbeatInterval()
        {
            return _heartbeatInterval;
        }
        public TimeSpan GetFirstHeartbeatDelay()
        {
            return TimeSpan.FromMinutes(5);
        }
    }
}
