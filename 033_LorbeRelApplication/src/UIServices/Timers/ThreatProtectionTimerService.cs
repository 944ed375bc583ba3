/*
 * Counts a pause duration down in 15-second steps and publishes each remaining value to the UI
 * thread as a new T message. Start stops any running countdown, stores the new duration and
 * publishes it at once, then starts the periodic task. Each tick subtracts the interval and
 * publishes what remains. Once the remainder reaches or passes zero, a tick publishes zero and
 * stops the task. _duration is static, so it is shared by every instance closed over the same T.
 */
using System;
using System.Threading.Tasks;
using LorbeRel.Application.Extensions.EventFacade;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Core.Messages.ThreatProtection;
using LorbeRel.Core.PeriodicTasks;

namespace LorbeRel.Application.UIServices.Timers
{
    public class ThreatProtectionTimerService<T> :
        IThreatProtectionTimerService<T> where T : IThreatProtectionFeaturePauseDurationChanged, new()
    {
        private readonly IEventFacade _eventFacade;
        private readonly TimeSpan _interval = TimeSpan.FromSeconds(15);

        private static TimeSpan _duration;
        private readonly IPeriodicTask _periodicTask;

        public ThreatProtectionTimerService(IEventFacade eventFacade,
            IPeriodicTaskFactory periodicTaskFactory)
        {
            _eventFacade = eventFacade;
            _periodicTask = periodicTaskFactory.Create(_interval);
        }

        public void Start(TimeSpan duration)
        {
            Stop();
            _duration = duration;
            PublishTimerDuration(_duration);
            _periodicTask.SetInterval(_interval);
            // With startImmediately false, the first tick comes one interval later; the starting
            // value was already published above.
            _periodicTask.Start(CountdownTask, startImmediately: false);
        }

        public void Stop()
        {
            _periodicTask.Stop();
        }

        private Task CountdownTask()
        {
            // Example: starting from 40 s, ticks publish 25 s and 10 s, then −5 s is reached, so
            // zero is published and the countdown stops.
            _duration = _duration.Subtract(_interval);
            if (_duration <= TimeSpan.Zero)
            {
                _periodicTask.Stop();
                PublishTimerDuration(TimeSpan.Zero);
                return Task.CompletedTask;
            }

            PublishTimerDuration(_duration);
            return Task.CompletedTask;
        }

        private void PublishTimerDuration(TimeSpan duration)
        {
            var message = new T
            {
                Duration = duration
            };
            _eventFacade.PublishOnUIThreadAsync(message);
        }
    }
}
