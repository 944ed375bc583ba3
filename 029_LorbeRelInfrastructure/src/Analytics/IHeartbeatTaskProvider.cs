/*
 * Supplies the periodic task used for heartbeats, along with its repeat interval and its first
 * delay.
 */
using System;
using LorbeRel.Core.PeriodicTasks;

namespace LorbeRel.Infrastructure.Analytics;

public interface IHeartbeatTaskProvider
{
    IPeriodicTask GetPeriodicTask();

    TimeSpan GetHeartbeatInterval();

    TimeSpan GetFirstHeartbeatDelay();
}
