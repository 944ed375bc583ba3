using System.Threading.Tasks;
using FendaTo.Worker;
using LorbeRel.Core.Interfaces.FendaTo;
using LorbeRel.Core.Interfaces.Settings;

namespace LorbeRel.Infrastructure.Windows.FendaTo
{
    /// <summary>
    /// Starts the analytics worker and switches event sending, turning worker results into a
    /// success flag.
    /// </summary>
    public class FendaToAppWorkerRunner : IFendaToAppWorkerRunner
    {
        private readonly IWorkerStarter _service;
        private readonly IRemoteConfigSettingsManager _remoteSettings;

        public FendaToAppWorkerRunner(IRemoteConfigSettingsManager remoteSettings, IWorkerStarter service)
        {
            _remoteSettings = remoteSettings;
            _service = service;
        }

        public async Task<bool> StartWorker(string analyticsDatabaseLocation, bool sendEvents)
        {
            // The analytics address comes from remote config and is awaited before the worker
            // starts.
            var analyticsApiAddress = await _remoteSettings.GetApplyticsAddress();

            // 500 s and 10000 s are the send intervals the service's worker start passes too.
            var result = _service.StartWorker(analyticsDatabaseLocation, analyticsApiAddress, sendEvents, 500u, 10000u);
            // AlreadyRunning counts as success, so calling this again after a start still returns
            // true.
            var fendaToStarted = result == WorkerResult.Success || result == WorkerResult.WorkerAlreadyStarted;

            return await Task.FromResult(fendaToStarted);
        }

        public async Task<bool> ToggleEventSend(bool doSentEvents)
        {
            var result = _service.SetSendEvents(doSentEvents);
            // Only Success counts here; any other result reports failure.
            var fendaToStarted = result == WorkerResult.Success;

            return await Task.FromResult(fendaToStarted);
        }

        /// <summary>
        /// The worker has no stop call; stopping it here means it stops sending events.
        /// </summary>
        public Task<bool> StopWorker() => ToggleEventSend(false);
    }
}
