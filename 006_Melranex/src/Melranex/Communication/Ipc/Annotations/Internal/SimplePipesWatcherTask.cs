/*
 * Background polling loop over the local named pipes whose names match the configured glob
 * pattern. Run scans every 250 ms, and each scan replaces the volatile list that PipesArray
 * returns. OnRefresh is called only when a scan finds pipes added or removed. RefreshAsync runs a
 * single scan on the thread pool and calls no callback, so pipes it picks up never reach
 * OnRefresh. Dispose swaps both callbacks for no-ops before cancelling, so they stop even before
 * the loop notices the cancellation.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Melranex.Communication.Ipc.Annotations.Utilities;
using Melranex.Communication.Ipc.Annotations.Utilities.PipesWatcher;

namespace Melranex.Communication.Ipc.Annotations.Internal
{
    /// <summary>
    /// Polls the pipes matching IpcOptions.PipesPattern; after each scan that changed the list it
    /// calls OnRefresh with the new list, and Heartbeat every few seconds.
    /// </summary>
    public class SimplePipesWatcherTask : IDisposable
    {
        private const int RefreshMilliseconds = 250;
        private const int HeartBeatSteps = 10;
        private readonly CancellationTokenSource _cts = new CancellationTokenSource();
        private volatile string[] _pipes = Array.Empty<string>();

        public Action<string[]> OnRefresh { get; set; } = _ => { };
        public Action Heartbeat { get; set; } = () => { };

        public string[] PipesArray => _pipes;

        public Task RefreshAsync() => Task.Run(Refresh);

        private bool Refresh()
        {
            var filter = new GlobFormatMatcher(IpcOptions.Instance.PipesPattern);
            var found = System.Linq.Enumerable.ToArray(PipesIterator.GetAllPipesReduced(@"\\.\pipe\", filter));
            var changed = !PipesWatcher.ChannelsDifference.Compute(_pipes, found).IsEmpty;
            _pipes = found;
            return changed;
        }

        public async Task Run()
        {
            var steps = HeartBeatSteps;
            while (!_cts.IsCancellationRequested)
            {
                try
                {
                    if (Refresh())
                    {
                        OnRefresh(_pipes);
                    }
                    // With 10 steps and a 250 ms delay, Heartbeat fires on every tenth pass, about
                    // every 2.5 s plus the time the scans take.
                    if (--steps <= 0)
                    {
                        steps = HeartBeatSteps;
                        Heartbeat();
                    }
                    await Task.Delay(RefreshMilliseconds, _cts.Token);
                }
                catch (OperationCanceledException)
                {
                    // Cancellation during the delay ends Run normally. Any other exception from a
                    // scan or a callback escapes the loop and leaves Run's task faulted.
                    return;
                }
            }
        }

        public void Dispose()
        {
            OnRefresh = _ => { };
            Heartbeat = () => { };
            _cts.Cancel();
        }
    }
}
