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

        public async Task<bool> StartFendaToWorker(string analyticsDatabaseLocation, bool sendEvents)
        {
            // The analytics address comes from remote config and is awaited before the worker
            // starts.
            var analyticsApiAddress = await _remoteSettings.GetApplyticsAddress();

            var result = _service.StartWorker(analyticsDatabaseLocation, analyticsApiAddress, sendEvents);
            // AlreadyRunning counts as success, so calling this again after a start still returns
            // true.
            var fendaToStarted = result == WorkerResult.Ok || result == WorkerResult.AlreadyRunning;

            return await Task.FromResult(fendaToStarted);
        }

        public async Task<bool> ToggleEventSend(bool doSentEvents)
        {
            var result = _service.SetSendEvents(doSentEvents);
            // Only Ok counts here; any other result reports failure.
            var fendaToStarted = result == WorkerResult.Ok;

            return await Task.FromResult(fendaToStarted);
        }
    }
}
