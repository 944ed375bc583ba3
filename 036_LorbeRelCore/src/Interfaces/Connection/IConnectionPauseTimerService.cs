/*
 * Starts and stops a timer for a given TimeSpan; GetInitialDuration is reported separately from
 * GetDuration.
 */
using System;
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.Connection;

public interface IConnectionPauseTimerService
{
    Task TimerStart(TimeSpan duration);

    Task TimerStop();

    TimeSpan GetInitialDuration();

    TimeSpan GetDuration();
}
