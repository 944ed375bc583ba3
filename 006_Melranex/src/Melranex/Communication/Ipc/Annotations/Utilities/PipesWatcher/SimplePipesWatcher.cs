/*
 * Polls the local named-pipe namespace on a background thread and reports pipes whose names match
 * a glob pattern as they appear or disappear. Run seeds the known set synchronously, then starts
 * RunLoop, which rescans, diffs the scan against the known set via CalculateChanges, invokes
 * OnChanges once per added or removed name, and sleeps 250 ms after scans that find nothing new.
 * Heartbeat is raised every tenth scan. The known set, the filter and the matcher are shared with
 * callers and guarded by one lock. Dispose silences the callbacks before stopping the thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Melranex.Communication.Ipc.Annotations.Logging;

namespace Melranex.Communication.Ipc.Annotations.Utilities.PipesWatcher
{   
    /// <summary>
    /// Collects one scan's added and removed pipe names so they can be dispatched after the lock is
    /// released.
    /// </summary>
    public class BatchPipeChanges
    {
        public bool IsEmpty => Added.Count == 0 && Removed.Count == 0;

        public void Clear()
        {
            Added.Clear();
            Removed.Clear();
        }

        public void AddedPipe(string pipeName) => Added.Add(pipeName);
        public void RemovedPipe(string pipeName) => Removed.Add(pipeName);

        public List<string> Added { get; } = new List<string>();
        public List<string> Removed { get; } = new List<string>();
    }

    public class SimplePipesWatcher : IDisposable
    {
        private const int RefreshMilliseconds = 250;
        private const int HeartbeatMilliseconds = 2500;
        /// <summary>
        /// Evaluates to 2500 / 250 = 10 scans per heartbeat, so Heartbeat fires about every 2.5 s
        /// while nothing changes, since the loop sleeps only after scans with no changes.
        /// </summary>
        private const int HeartBeatSteps = HeartbeatMilliseconds / RefreshMilliseconds;
        private const int ThreadJoinTimeout = 300;
        /// <summary>
        /// Used to control thread.
        /// </summary>
        public volatile bool IsRunning;

        private readonly Thread _thread;

        private int _heartBeatSteps = HeartBeatSteps;

        public string[] PipeNames
        {
            get
            {
                lock (_lock)
                {
                    // Returns a copy taken under the lock, so callers never enumerate the set
                    // while the loop thread mutates it.
                    return _allPipes.ToArray();
                }
            }
        }
        private HashSet<string> _allPipes = new HashSet<string>();

        private readonly object _lock = new object();

        public SimplePipesWatcher(string pipesPattern = "*",
            Action<PipeChangeType,string> onChanges = null)
        {
            _filter = pipesPattern;
            _globFilter = new GlobFormatMatcher(pipesPattern);
            if (onChanges != null)
            {
                OnChanges = onChanges;
            }

            // The thread is a background thread, so an undisposed watcher does not keep the
            // process alive, and it is started only by Run.
            _thread = new Thread(RunLoop) {IsBackground = true};
        }

        public string Filter
        {
            get => _filter;
            set
            {
                if( _filter == value )
                {
                    return;
                }

                lock (_lock)
                {
                    _filter = value;
                    _globFilter = new GlobFormatMatcher(value);
                    // Keeps only known pipes that still match. Names dropped here raise no Removed
                    // event, and pipes matching only the new pattern are reported as Added on the
                    // next scan.
                    _allPipes = new HashSet<string>(_allPipes.Where(_globFilter.IsMatch));
                }
            }
        }

        private string _filter;

        private GlobFormatMatcher _globFilter;

        public Action<PipeChangeType,string> OnChanges { get; set; } =
            (PipeChangeType _, string _) => { };

        public Action Heartbeat { get; set; } = () => { };

        public void Run()
        {
            lock (_lock)
            {
                // Seeds the known set before the thread starts, so pipes that already exist at
                // startup are not reported as Added.
                Refresh();
            }

            // Set before Start so the loop's while condition is true on its first check.
            IsRunning = true;
            _thread.Start();
        }

        /// <summary>
        /// Synchronously updates pipes.
        /// </summary>
        public void Refresh()
        {
            // Replaces the known set wholesale with a fresh filtered scan; Run calls it while
            // holding the lock.
            _allPipes = new HashSet<string>(PipesIterator.GetAllPipesReduced(@"\\.\pipe\", _globFilter));
        }

        private void RunLoop()
        {
            try
            {
                List<string> foundPipes = new List<string>();
                while (IsRunning)
                {
                    foundPipes.Clear();
                    foundPipes.AddRange(PipesIterator.GetAllPipesReduced(@"\\.\pipe\",_globFilter));
                    // Counts down once per scan, whether or not changes were found, and resets to
                    // ten on reaching zero.
                    _heartBeatSteps--;
                    if ( _heartBeatSteps <= 0)
                    {
                        _heartBeatSteps = HeartBeatSteps;
                        Heartbeat();
                    }


                    BatchPipeChanges changes;
                    lock (_lock)
                    {
                        // CalculateChanges updates _allPipes in place, so PipeNames reflects the
                        // new scan as soon as the lock is released.
                        changes = CalculateChanges(_allPipes, foundPipes);

                        if (changes.IsEmpty)
                        {
                            // Because the loop sleeps only on empty results, a scan that found
                            // changes is followed immediately by another scan.
                            Thread.Sleep(RefreshMilliseconds);
                            continue;
                        }
                    }

                    // Callbacks run outside the lock, so handlers do not block PipeNames or Filter
                    // callers. Checking IsRunning per name lets a stop cut a batch short, though
                    // _allPipes already includes the undelivered changes.
                    foreach (string name in changes.Added)
                    {
                        if (!IsRunning)
                        {
                            break;
                        }
                        OnChanges(PipeChangeType.Added, name);
                    }

                    foreach (string name in changes.Removed)
                    {
                        if (!IsRunning)
                        {
                            break;
                        }
                        OnChanges(PipeChangeType.Removed, name);
                    }

                }
            }
            catch (ThreadAbortException e)
            {
                // An abort from StopThread ends the loop here and is only logged.
                IpcLogger.GetLogger(GetType()).Debug($@"thread aborted: '{e.Message}'.");
            }
        }

        /// <summary>
        /// Calculates which pipes were added or removed.
        /// </summary>
        /// <param name="allPipes">Contains all known pipe names. It is updated so it contains exactly the found pipes.</param>
        /// <param name="foundPipes">Pipes found recently.</param>
        private static BatchPipeChanges CalculateChanges(
            HashSet<string> allPipes,
            List<string> foundPipes)
        {
            // Diffs in two passes: first add unseen found names, then drop known names that are
            // absent from the scan. Example: known {a,b,c} and found [a,c,d] adds d (known becomes
            // {a,b,c,d}), then removes b, leaving {a,c,d}.
            bool addedSome = false;
            BatchPipeChanges changes = new BatchPipeChanges();

            foreach (string name in foundPipes)
            {
                if (!allPipes.Contains(name))
                {
                    changes.AddedPipe(name);
                    allPipes.Add(name);
                    addedSome = true;
                }
            }

            // After the first pass every found name is in allPipes, so with nothing added and
            // equal counts there is nothing to remove and the second pass is skipped.
            if (!addedSome && allPipes.Count == foundPipes.Count)
            {
                return changes;
            }

            var foundPipesSet = new HashSet<string>(foundPipes);
            foreach (string name in allPipes)
            {
                if (!foundPipesSet.Contains(name))
                {
                    changes.RemovedPipe(name);
                }
            }

            // Removals are applied after enumeration because modifying a HashSet while iterating
            // it throws InvalidOperationException.
            foreach (string removed in changes.Removed)
            {
                allPipes.Remove(removed);
            }

            return changes;
        }

        private void StopThread()
        {
            IpcLogger.GetLogger(this).Debug("start.");
            IsRunning = false;
            // Waits up to 300 ms for the loop to see IsRunning as false, then falls back to Abort;
            // any exception from Abort is logged, not rethrown.
            if (!_thread.Join(ThreadJoinTimeout))
            {
                try
                {
                    _thread.Abort();
                }
                catch (Exception e)
                {
                    IpcLogger.GetLogger(this).Error($@"failed with: '{e.Message}'.");
                }
            }

            IpcLogger.GetLogger(this).Debug("finish.");
        }

        public void Dispose()
        {
            // Callbacks are replaced before stopping, so any dispatch still running during the
            // join calls no-ops rather than the caller's handlers.
            OnChanges = (_, _) => { };
            Heartbeat = () => { };
            StopThread();
        }
    }
}
