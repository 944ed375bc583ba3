using System;
using System.Timers;

namespace UpdaterWindowsService.Interfaces.Internals
{
    /// <summary>
    /// A periodic timer with its interval as a TimeSpan.
    /// </summary>
    public interface ITimer
    {
        TimeSpan Interval { get; set; }

        event EventHandler<ElapsedEventArgs> Elapsed;

        void Start();
    }
}
