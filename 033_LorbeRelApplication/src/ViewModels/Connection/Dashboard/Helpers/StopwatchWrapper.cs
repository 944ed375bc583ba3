/*
 * Puts a System.Diagnostics.Stopwatch behind IStopwatch; each instance owns one, created stopped,
 * which Restart zeroes and starts, Reset stops and zeroes, and Elapsed reads.
 */
using System;
using System.Diagnostics;

namespace LorbeRel.Application.ViewModels.Connection.Dashboard.Helpers
{
    public class StopwatchWrapper : IStopwatch
    {
        private readonly Stopwatch _stopwatch;

        public TimeSpan Elapsed => _stopwatch.Elapsed;
        
        public StopwatchWrapper()
        {
            _stopwatch = new Stopwatch();
        }

        public void Reset()
        {
            _stopwatch.Reset();
        }

        public void Restart()
        {
            _stopwatch.Restart();
        }
    }
}
