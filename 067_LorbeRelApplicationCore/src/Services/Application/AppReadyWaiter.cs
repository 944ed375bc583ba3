/*
 * Works as a one-way gate: Wait blocks until Release is called once. After that the event stays
 * signalled, and the flag lets later Wait calls return without touching the event.
 */
using LorbeRel.Core.Interfaces.Application;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Application.Core.Services.Application
{
    public class AppReadyWaiter : IAppReadyWaiter
    {
        private readonly ManualResetEvent _manualResetEvent = new ManualResetEvent(initialState: false);
        private bool _appReady;

        public async Task Wait()
        {
            if (!_appReady)
            {
                // WaitOne blocks the calling thread synchronously, so this method does not yield
                // before the gate opens.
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
