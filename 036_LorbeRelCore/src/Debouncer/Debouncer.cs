using System;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Core.Debouncer
{
    /// <summary>
    /// A simple debounce
    /// </summary>
    public class Debouncer : IDisposable
    {
        /// <summary>
        /// Holds only the latest pending call; each new call replaces it.
        /// </summary>
        private CancellationTokenSource _lastCToken;
        private int _milliseconds;

        /// <summary>
        /// Instantiate a debounce Object
        /// </summary>
        /// <param name="delay">lenght of the debounce time</param>
        public Debouncer(TimeSpan delay)
        {
            // The value is passed straight to Task.Delay, so a negative value other than -1 will
            // throw there.
            _milliseconds = (int)delay.TotalMilliseconds;
        }

        /// <summary>
        /// Use the debounce to call an action
        /// </summary>
        /// <param name="action">The action to be taken</param>
        public void Debounce(Action action)
        {
            // Cancelling the previous source first means only the last action within the window
            // runs.
            Cancel(_lastCToken);
            var tokenSource = _lastCToken = new CancellationTokenSource();

            // Passing the token to ContinueWith keeps a cancelled delay from running the action.
            Task.Delay(_milliseconds, tokenSource.Token).ContinueWith(task =>
            {
                // Runs on a thread-pool thread rather than the caller's thread, and any exception
                // it throws stays inside the continuation task.
                action();
            }, tokenSource.Token);
        }

        /// <summary>
        /// Cancel the debounce
        /// </summary>
        /// <param name="source">CancellationTokenSource to cancel</param>
        public void Cancel(CancellationTokenSource source)
        {
            if (source != null)
            {
                // Cancel must come before Dispose; cancelling a disposed source throws.
                source.Cancel();
                source.Dispose();
            }
        }

        /// <inheritdoc/>
        public void Dispose()
        {
            // Drops any pending action; the field is not cleared, so calling Debounce afterwards
            // cancels an already disposed source.
            Cancel(_lastCToken);
        }
    }
}
