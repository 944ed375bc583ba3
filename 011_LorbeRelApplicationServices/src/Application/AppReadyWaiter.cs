/*
 * Lets callers wait until the app is marked ready. Wait blocks the calling thread on a
 * manual-reset event until Release sets it. After that, Wait returns at once.
 */
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Application.Services.Application
{
    public class AppReadyWaiter : LorbeRel.Core.Interfaces.Application.IAppReadyWaiter
    {
        private readonly ManualResetEvent _manualResetEvent = new ManualResetEvent(false);
        private bool _appReady = false;

        public async Task Wait()
        {
            if (!_appReady)
            {
                // This blocks the thread synchronously, so the returned task is already complete
                // when the caller gets it.
                _manualResetEvent.WaitOne();
            }

            await Task.CompletedTask;
        }

        public async Task Release()
        {
            if (!_appReady)
            {
                _manualResetEvent.Set();
                _appReady = true;
            }

            await Task.CompletedTask;
        }
    }
}
