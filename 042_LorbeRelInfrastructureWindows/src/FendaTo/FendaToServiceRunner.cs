/*
 * Logs each FendaTo request and then forwards it to FendaToProxyClient. Because the log line is
 * written before the call, it appears even when the request fails.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Abstract.Log.Logging;
using LorbeRel.Core.Interfaces.FendaTo;

namespace LorbeRel.Infrastructure.Windows.FendaTo
{
    /// <summary>
    /// Thin logging wrapper that sends FendaTo worker requests through the proxy client.
    /// </summary>
    public class FendaToServiceRunner : IFendaToServiceRunner
    {
        private readonly FendaToProxyClient _client;
        private readonly ILog _logger = LogProvider.GetCurrentClassLogger();

        public FendaToServiceRunner(FendaToProxyClient client)
        {
            _client = client;
        }

        public async Task<bool> StartWorker(string analyticsDatabasePath, bool sendEvents)
        {
            _logger.Info("Starting FendaTo worker");
            return await _client.StartFendaToWorker(analyticsDatabasePath, sendEvents);
        }

        public async Task<bool> ToggleEventSend(bool doSendEvents)
        {
            _logger.Info($"Toggling event send to [{doSendEvents}]");
            return await _client.ToggleEventSend(doSendEvents);
        }

        public async Task SetOptInService(bool sendEvents)
        {
            _logger.Info($"Setting FendaTo service opt-in to [{sendEvents}]");
            // The client's boolean result is dropped, so callers of this method cannot tell
            // whether the opt-in request failed.
            await _client.SetOptInService(sendEvents);
        }
    }
}
