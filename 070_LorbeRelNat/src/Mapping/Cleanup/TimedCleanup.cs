/*
 * Rate-limits cleanup work. TimedCleanup runs its action at most once per interval, judged by an
 * injected clock, and DictionaryCleaner removes matching entries from a dictionary it shares with
 * its owner.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorbeRel.Nat.Interfaces;

namespace LorbeRel.Nat.Mapping.Cleanup
{
    /// <summary>
    /// Invoke runs the cleanup only when the interval has passed since its last run.
    /// </summary>
    public class TimedCleanup
    {
        private readonly Action<ITimeProvider> _cleanup;
        private readonly ITimeProvider _timeProvider;
        private readonly TimeSpan _interval;
        private DateTime _lastRun;

        public TimedCleanup(Action<ITimeProvider> cleanup, ITimeProvider timeProvider, int intervalSeconds)
        {
            _cleanup = cleanup;
            _timeProvider = timeProvider;
            _interval = TimeSpan.FromSeconds(intervalSeconds);
            // The first run comes one full interval after construction, not on the first Invoke.
            // With 30 seconds, created at t=0, a call at t=20 returns at once, and a call at t=31
            // runs and restarts the count from 31.
            _lastRun = timeProvider.Now;
        }

        public void Invoke()
        {
            var now = _timeProvider.Now;
            // With a zero interval every call runs. If the clock moves back, the difference turns
            // negative and calls skip until the interval has passed again.
            if (now - _lastRun < _interval)
            {
                return;
            }
            _lastRun = now;
            _cleanup(_timeProvider);
        }
    }

    public class DictionaryCleaner<TKey, TValue>
    {
        private readonly Dictionary<TKey, TValue> _dictionary;

        public DictionaryCleaner(Dictionary<TKey, TValue> dictionary)
        {
            _dictionary = dictionary;
        }

        /// <summary>
        /// Removes every entry the predicate matches and returns their keys.
        /// </summary>
        public IEnumerable<TKey> Cleanup(Func<KeyValuePair<TKey, TValue>, bool> shouldRemove)
        {
            // The keys are copied to a list first, because removing entries from a dictionary
            // while enumerating it throws.
            var removed = _dictionary.Where(shouldRemove).Select(pair => pair.Key).ToList();
            foreach (var key in removed)
            {
                _dictionary.Remove(key);
            }
            return removed;
        }
    }
}
