/*
 * Reports whether the background service is running and ready, and fetches its logs and restart
 * flag. Readiness is read locally from process monitoring and the state registry. Logs and the
 * restart flag are asked for first through the pub/sub query channel. Only when that query throws
 * PipeInvalidOperationException does the code fall back to the pipe caller found through
 * discovery. Any other exception from the query reaches the caller.
 */
using Melranex.Communication.Pipes;
using Melranex.Communication.Ipc.Discovery;
using Melranex.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.Infrastructure.States;
using BrareVan.LorbeRel.Infrastructure.States.Extensions;
using BrareVan.LorbeRel.Infrastructure.States.Processes;
using LorbeRel.Core.Interfaces.ServiceChannelStatus;
using LorbeRel.ServiceProxy.ServiceChannelStatus;
using LorbeRel.Service.Contracts.States;
using Microsoft.Extensions.Logging;

namespace LorbeRel.Infrastructure.Windows.ServiceChannelStatus
{
    public class ServiceChannelStatusClient : IServiceChannelStatusClient
    {
        private readonly IQuery _query;
        private readonly IPidStateMonitoring _pidStateMonitoring;
        private readonly IStateRegistry _stateRegistry;
        private readonly ILogger _log;
        private readonly IPipeCaller<IServiceChannelStatusGrpc> _client;

        public ServiceChannelStatusClient(
            IPipeDiscovery pipeDiscovery,
            IQuery query,
            IStateRegistry stateRegistry,
            IPidStateMonitoring pidStateMonitoring,
            ILogger<ServiceChannelStatusClient> logger)
        {
            // The fallback caller is resolved once at construction and reused for every fallback
            // call.
            _client = pipeDiscovery.GetCaller<IServiceChannelStatusGrpc>();
            _query = query;
            _stateRegistry = stateRegistry;
            _pidStateMonitoring = pidStateMonitoring;
            _log = logger;
        }

        /// <summary>
        /// This is a process check only and says nothing about whether startup has finished.
        /// </summary>
        public bool IsServiceRunning => _pidStateMonitoring.IsAppRunning("svc");

        /// <summary>
        /// Ready only when the process is up and the service reports AfterStartup; a missing state value
        /// defaults to Stopped, so it reads as not ready.
        /// </summary>
        public bool IsServiceStateReady => IsServiceRunning && _stateRegistry.GetEnumValue("vpn.service.lifetime", ServiceLifetime.Stopped) == ServiceLifetime.AfterStartup;

        /// <summary>
        /// Returns the same local check as IsServiceStateReady, with no round trip to the service.
        /// </summary>
        public async Task<bool> IsServiceReady()
        {
            return IsServiceStateReady;
        }

        public async Task<string> GetServiceLogs()
        {
            try
            {
                _log.LogInformation("ServiceChannelStatusManager: getting logs from service");
                // This is the primary path, and new() builds an empty query key.
                return await _query.Query<ServiceChannelQuery.GetServiceLogs, string>(new()).ConfigureAwait(false);
            }
            catch (PipeInvalidOperationException)
            {
                _log.LogInformation("ServiceChannelStatusManager: getting logs from service. Fallback");
                // string.Empty is passed as the default result for the fallback call.
                return await _client.InvokeFirstOrDefault(c => c.GetServiceLogs(), string.Empty).ConfigureAwait(false);
            }
        }

        public async Task<bool> IsRestartNeeded()
        {
            _log.LogInformation("ServiceChannelStatusManager: checking IsRestartNeeded");
            // A service that is not running or not yet at AfterStartup is reported as needing no
            // restart, and no query is sent. For example, if the process is up but the lifetime
            // value is Stopped, the method returns false at once.
            if (!IsServiceStateReady)
            {
                return false;
            }

            try
            {
                return await _query.Query<ServiceChannelQuery.IsRestartNeeded, bool>(new()).ConfigureAwait(false);
            }
            catch (PipeInvalidOperationException)
            {
                _log.LogInformation("ServiceChannelStatusManager: checking IsRestartNeeded. Fallback");
                // false is passed as the default result for the fallback call.
                return await _client.InvokeFirstOrDefault(c => c.IsRestartNeeded(), false).ConfigureAwait(false);
            }
        }
    }
}
