/*
 * Runs an async callback repeatedly on a WPF DispatcherTimer, which ticks on the dispatcher of the
 * thread that constructs it. Start attaches the tick handler and stores the callback, each tick
 * awaits the callback under an async lock, and Stop halts the timer but keeps both for a later
 * Start.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Threading;
using LorbeRel.Core.Abstract.Log.Logging;
using LorbeRel.Core.Concurrency;
using IPeriodicTask = LorbeRel.Core.PeriodicTasks.IPeriodicTask;
using ILog = LorbeRel.Core.Abstract.Log.Logging.ILog;

namespace LorbeRel.Application.Core.Extensions
{
    public class DispatcherTimerPeriodickTask : IPeriodicTask
    {
        private DispatcherTimer _timer;
        private Func<Task> _action;

        private readonly ILog _log = LogProvider.GetCurrentClassLogger();
        private readonly AsyncLock _lock = new AsyncLock();

        public DispatcherTimerPeriodickTask(TimeSpan interval)
        {
            _timer = new DispatcherTimer
            {
                Interval = interval
            };
        }

        public void SetInterval(TimeSpan interval)
        {
            _timer.Interval = interval;
        }

        public void Start(Func<Task> action)
        {
            // Removing the handler first keeps repeated Start calls from attaching it twice, which
            // would run the callback twice per tick.
            _timer.Tick -= ExecuteAsyncTask;
            _timer.Tick += ExecuteAsyncTask;

            _action = action;
            _timer.Start();
        }

        public void Stop()
        {
            _timer.Stop();
        }


        protected void ResetTimerInterval(TimeSpan interval)
        {
            _timer.Interval = interval;
        }

        private async void ExecuteAsyncTask(object sender, EventArgs e)
        {
            LogTarget(_action);

            // The lock serializes runs: if the callback outlasts the interval, later ticks wait
            // instead of overlapping.
            using (await _lock.LockAsync())
            {
                await _action();
            }
        }

        private void LogTarget(Delegate del)
        {
            // Only intervals of ten minutes or more are logged; for example, a 15-minute timer
            // logs Type:Method on each run and a 1-minute timer does not.
            if (_timer.Interval >= TimeSpan.FromMinutes(10))
            {
                var type = del.Target?.GetType().Name ?? del.Method.DeclaringType?.Name;
                var methodName = del.Method.Name;
                _log.Info($"Executing periodic task {type}:{methodName}");
            }
        }
    }
}
