/*
 * Starts and stops the threat protection Windows service and, on each start or full stop, checks
 * that the running state it observes matches the one this runner last left.
 * _expectedIsRunningState is the only state kept: it begins false, becomes true after each
 * StartService and becomes false after a stop that found the service running. A mismatch is sent
 * to crash reporting but does not stop the operation. Stopping takes the system proxy away from
 * threat protection before the service itself is stopped.
 */
using System;
using System.ServiceProcess;
using System.Threading.Tasks;
using LorbeRel.Core.Abstract.Log.Logging;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.Resiliency;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Infrastructure.ThreatProtection.Interfaces;
using LorbeRel.Infrastructure.Windows.WindowsNative;

namespace LorbeRel.Infrastructure.Windows.ThreatProtection
{
    public class ThreatProtectionServiceRunner : IThreatProtectionServiceRunner
    {
        /// <summary>
        /// Windows service name used both for the status query in the start mismatch report and for
        /// waiting until the service has stopped.
        /// </summary>
        private const string ThreatProtectionServiceId = "dravirel-threatprotection-service";
        private const string FailedToStopMessage = "Failed to stop the ThreatProtectionService";

        private readonly ILog _logger = LogProvider.GetCurrentClassLogger();
        private readonly IThreatProtectionProxyClient _client;
        private readonly IWinServiceManagerClient _winServiceManagerClient;
        private readonly IGrpcChannel _grpcChannel;
        private readonly IThreatProtectionProxyManager _threatProtectionProxyManager;
        private readonly ICrashReporting _crashReporting;
        private readonly IServiceStopWaiter _serviceStopWaiter;
        private readonly IServiceInformationProvider _serviceInformationProvider;
        /// <summary>
        /// Example: a new runner holds false; if the service is already up, StartService reads
        /// true, reports "expected state was False, but found True", starts the service anyway and
        /// stores true.
        /// </summary>
        private bool _expectedIsRunningState;

        public ThreatProtectionServiceRunner(IThreatProtectionProxyClient client,
            IWinServiceManagerClient winServiceManagerClient,
            IThreatProtectionProxyManager threatProtectionProxyManager,
            IGrpcChannel grpcChannel,
            ICrashReporting crashReporting,
            IServiceStopWaiter serviceStopWaiter,
            IServiceInformationProvider serviceInformationProvider)
        {
            _client = client;
            _grpcChannel = grpcChannel;
            _crashReporting = crashReporting;
            _serviceStopWaiter = serviceStopWaiter;
            _serviceInformationProvider = serviceInformationProvider;
            _winServiceManagerClient = winServiceManagerClient;
            _threatProtectionProxyManager = threatProtectionProxyManager;
        }

        public async Task<bool> IsRunning()
        {
            return await _client.IsRunning().ConfigureAwait(false);
        }


        public async Task StartService()
        {
            _logger.Info("Starting Threat protection service");
            var currentIsRunningState = await IsRunning().ConfigureAwait(false);
            if (currentIsRunningState != _expectedIsRunningState)
            {
                // The service controller status is fetched only when there is a mismatch, to add
                // detail to the report; its type allows it to be null.
                ServiceControllerStatus? serviceStatus = _serviceInformationProvider.GetServiceControllerStatus(ThreatProtectionServiceId);
                _crashReporting.SendException(new ThreatProtectionServiceStateWasNotExpected($"While starting TP expected state was {_expectedIsRunningState}, but found {currentIsRunningState}. Service status: {serviceStatus}."), true, true);
            }

            // StartService has no try/catch, so a failure here propagates to the caller and leaves
            // the expected state unchanged.
            await _client.StartThreatProtectionService().ConfigureAwait(false);
            _expectedIsRunningState = true;
        }

        public async Task StopService()
        {
            try
            {
                var currentIsRunningState = await IsRunning().ConfigureAwait(false);

                if (currentIsRunningState != _expectedIsRunningState)
                {
                    _crashReporting.SendException(new ThreatProtectionServiceStateWasNotExpected($"While stopping TP expected state was {_expectedIsRunningState}, but found {currentIsRunningState}"), true, true);
                }

                if (currentIsRunningState)
                {
                    // Order matters: the proxy is moved off the threat protection host first, then
                    // the service stop is requested, the runner waits for it to stop, and only
                    // then is the gRPC channel shut down.
                    await _threatProtectionProxyManager.Disable().ConfigureAwait(false);
                    await _winServiceManagerClient.Stop().ConfigureAwait(false);
                    await _serviceStopWaiter.WaitForServiceToStop(ThreatProtectionServiceId).ConfigureAwait(false);
                    await _grpcChannel.Shutdown().ConfigureAwait(false);
                    _expectedIsRunningState = false;
                }
            }
            catch (Exception e)
            {
                // Failures are logged and swallowed; if any step above throws,
                // _expectedIsRunningState keeps its old value, so the next start or stop may
                // report a mismatch.
                _logger.ErrorException(FailedToStopMessage, e);
            }
        }

        public async Task StopWithoutWaiting()
        {
            // Like StopService but without the mismatch report, the wait for the service to stop
            // and the gRPC channel shutdown; the expected state becomes false as soon as the stop
            // has been requested.
            try
            {
                var isRunning = await IsRunning().ConfigureAwait(false);
                if (isRunning)
                {
                    await _threatProtectionProxyManager.Disable().ConfigureAwait(false);
                    await _winServiceManagerClient.Stop().ConfigureAwait(false);
                    _expectedIsRunningState = false;
                }
            }
            catch (Exception e)
            {
                _logger.ErrorException(FailedToStopMessage, e);
            }
        }
    }
}
