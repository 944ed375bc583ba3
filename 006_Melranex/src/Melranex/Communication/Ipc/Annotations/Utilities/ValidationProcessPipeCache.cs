/*
 * Cache of executable paths keyed by process id, so that repeated lookups for the same client
 * within the lifetime don't query the process again. The caller supplies the current time. All
 * lookups go through one lock, and entries are overwritten but never removed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Melranex.Communication.Ipc.Annotations.Utilities
{
    /// <summary>
    /// Caches the executable path of connecting client processes for a short time.
    /// </summary>
    public class ValidationProcessPipeCache
    {
        private readonly TimeSpan _lifetime;
        private readonly Dictionary<int, (string path, DateTime time)> _cache = new Dictionary<int, (string, DateTime)>();

        public ValidationProcessPipeCache(TimeSpan? lifetime)
        {
            _lifetime = lifetime ?? TimeSpan.FromSeconds(30);
        }

        public string GetClientName(int pid, DateTime now)
        {
            lock (_cache)
            {
                // With the 30 s default, an entry stored at time t is reused for any now before t
                // + 30 s.
                if (_cache.TryGetValue(pid, out var entry) && now - entry.time < _lifetime)
                {
                    return entry.path;
                }
                // A stale or missing entry queries the process while the lock is held.
                // GetProcessById throws for an id that has no running process, and nothing is
                // cached in that case. A process without a main module is cached with an empty
                // path.
                using var process = Process.GetProcessById(pid);
                var path = process.MainModule?.FileName ?? string.Empty;
                _cache[pid] = (path, now);
                return path;
            }
        }
    }
}
