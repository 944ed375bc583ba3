/*
 * Brings the threat protection service to a usable state in two phases. WarmUp repeatedly
 * prelaunches the service and checks the gRPC channel flag, backing off exponentially between
 * tries. Only when that check reports Ready does IsServerReady run a policy-driven loop that sends
 * a channel-status message over IPC and pings until the ping succeeds or a total timeout expires.
 * The channel flag is written by the Handle message handler and read by the state check, so WarmUp
 * passes only when channel handling is off or a message enabling the channel has arrived. Failures
 * end in a false result rather than an exception from WarmUp.
 */
namespace LorbeRel.Application.UIServices.ThreatProtection
{
    using System;
    using System.Diagnostics;
    using System.Threading;
    using System.Threading.Tasks;
    using LorbeRel.Core.Errors;
    using LorbeRel.Core.Interfaces.ErrorHandling;
    using LorbeRel.Core.Interfaces.FeatureConfig;
    using LorbeRel.Core.Interfaces.Messaging;
    using LorbeRel.Core.Interfaces.ThreatProtection;
    using LorbeRel.Core.Messages.ThreatProtection;
    using LorbeRel.Core.Models.ThreatProtection;
    using LorbeRel.Infrastructure.ThreatProtection.Interfaces;
    using Microsoft.Extensions.Logging;
    using Microsoft.Extensions.Options;
    using Melranex.Communication.Ipc.Annotations;
    using Polly;
    using Polly.Timeout;
    using Polly.Wrap;

    /// <summary>
    /// This class warms up the C++ TP service which must be ready before interacting with the Web protection.
    /// </summary>
    public class ThreatProtectionWarmUpController : IThreatProtectionWarmUpController,
        IEventHandler<ThreatProtectionSetGrpcChannelStatusRequest>
    {
        private readonly ILogger _log;
        private readonly IThreatProtectionPrelauncher _threatProtectionPrelauncher;
        private readonly IServiceChannelClient _threatProtectionServiceChannelClient;
        private readonly IOptions<ThreatProtectionServiceOptions> _threatProtectionServiceOptions;
        /// <summary>
        /// Built on the first IsServerReady call and reused by every later call; TotalTimeout is
        /// read once at that moment, while RetryTimeout is read again on each wait.
        /// </summary>
        private readonly Lazy<AsyncPolicyWrap<bool>> _policy;
        private readonly ICrashReporting _crashReporting;
        private readonly IThreatProtectionFeatureConfig _tpFeatureConfig;

        /// <summary>
        /// Defaults to false, so with channel handling enabled the state check reports
        /// GrpcChannelNotReady until Handle receives a request with ChannelEnabled set.
        /// </summary>
        private bool _isThreatProtectionGrpcChannelReady;

        public ThreatProtectionWarmUpController(
            IThreatProtectionPrelauncher threatProtectionPrelauncher,
            IServiceChannelClient threatProtectionServiceChannelClient,
            IOptions<ThreatProtectionServiceOptions> threatProtectionServiceOptions,
            ICrashReporting crashReporting,
            IThreatProtectionFeatureConfig tpFeatureConfig,
            ILoggerFactory loggerFactory)
        {
            _threatProtectionPrelauncher = threatProtectionPrelauncher;
            _threatProtectionServiceChannelClient = threatProtectionServiceChannelClient;
            _threatProtectionServiceOptions = threatProtectionServiceOptions;
            _crashReporting = crashReporting;
            _tpFeatureConfig = tpFeatureConfig;

            _log = loggerFactory.CreateLogger("ThreatProtection");

            /// <remarks>Lazy is needed because polly is disposing the object after retry count is reached, thus implicitly making this class a one time use object. </remarks>
            _policy = new Lazy<AsyncPolicyWrap<bool>>(() =>
            {
                // Outermost layer: a TimeoutRejectedException from the timeout layer makes the
                // whole execution yield false instead of throwing.
                var fallbackPolicy = Policy<bool>
                    .Handle<TimeoutRejectedException>()
                    .FallbackAsync(false);

                // The pessimistic strategy stops waiting on the inner delegate after TotalTimeout
                // even if the delegate ignores its token, then calls OnTimeoutAsync.
                var timeoutPolicy = Policy.TimeoutAsync(
                    threatProtectionServiceOptions.Value.TotalTimeout,
                    TimeoutStrategy.Pessimistic,
                    OnTimeoutAsync);

                // Repeats the attempt while it returns false, pausing RetryTimeout between tries;
                // only a true result or the outer timeout ends the loop.
                var operationResultPolicy = Policy
                    .HandleResult<bool>(operationResult => operationResult == false)
                    .WaitAndRetryForeverAsync(
                        _ => threatProtectionServiceOptions.Value.RetryTimeout);

                // Innermost layer: a MelranexClientGrpcException escaping the delegate is retried
                // at once with no delay, and the retry number is logged.
                var errorsPolicy = Policy
                    .Handle<MelranexClientGrpcException>()
                    .RetryForeverAsync((Exception exception, int retry) =>
                    {
                        _log.LogDebug("Retrying because error [{message}] has occurred. Returning for [{retry}] time",
                            exception.Message, retry);
                    });

                // Each WrapAsync nests the next policy inside the previous one, giving fallback,
                // then timeout, then result retry, then error retry from outside in.
                return fallbackPolicy
                    .WrapAsync(timeoutPolicy)
                    .WrapAsync(operationResultPolicy)
                    .WrapAsync(errorsPolicy);
            });
        }

        public async Task<bool> WarmUp(
            bool stopThreatProtectionSynchronization = true)
        {
            // Retries the state check up to RetryCount more times while it is not Ready, waiting
            // BaseRetryTimeoutSeconds raised to the attempt number: with base 2 and RetryCount 3
            // the waits are 2, 4 and 8 seconds over four checks. Once retries run out, the last
            // state is kept.
            var serverState =
                await Policy
                    .HandleResult<ThreatProtectionServerState>(x => x != ThreatProtectionServerState.Ready)
                    .WaitAndRetryAsync(
                        _threatProtectionServiceOptions.Value.RetryCount,
                        retryAttempt => TimeSpan.FromSeconds(Math.Pow(
                            _threatProtectionServiceOptions.Value.BaseRetryTimeoutSeconds, retryAttempt)))
                    .ExecuteAsync(() => GetThreatProtectionServerState(stopThreatProtectionSynchronization));

            // A non-Ready state here means every attempt failed, and the last failing state
            // decides which warning is logged.
            if (serverState == ThreatProtectionServerState.GrpcChannelNotReady)
            {
                _log.LogWarning("ThreatProtection WarmUp - IPC channel not ready");
                return false;
            }

            if (serverState == ThreatProtectionServerState.Faulted)
            {
                _log.LogWarning("ThreatProtection WarmUp - Cannot access Threat protection server");
                return false;
            }

            return await IsServerReady();
        }

        public async Task<bool> IsServerReady()
        {
            // The stopwatch only supplies the elapsed time shown in the error log.
            var timer = Stopwatch.StartNew();
            _log.LogInformation("Checking if threat protection server is ready");

            // ct comes from the timeout policy and is cancelled when TotalTimeout elapses.
            var isThreatProtectionServerReady = await _policy.Value.ExecuteAsync(async ct =>
            {
                try
                {
                    _log.LogDebug("Checking if service is ready");

                    // The status message is sent before the ping, so a true ping result indicates
                    // the service has also handled the message.
                    await _threatProtectionServiceChannelClient
                        .SetGrpcChannelStatus(true, _threatProtectionServiceOptions.Value.SendGrpcChannelStatusTimeoutMs);

                    _log.LogDebug("Sent a message to C++ dll. Will ping if it has received and processed the message.");

                    var result = await _threatProtectionServiceChannelClient.Ping(ct);
                    _log.LogDebug("C++ dll has responded to IsServerReady check: [{result}].", result);

                    return result;
                }
                catch (Exception e)
                {
                    // Any exception, including a gRPC error or a cancellation, is logged here and
                    // becomes false, which the result-retry layer retries after RetryTimeout.
                    _log.LogError(e, "Server not ready to respond. RetryCount: [{retryCount}], ping timeout: [{timeout}]. Time taken: {timer}ms",
                        _threatProtectionServiceOptions.Value.RetryCount, _threatProtectionServiceOptions.Value.PingTimeout, timer.Elapsed.TotalMilliseconds);
                }

                _log.LogWarning("C++ dll was not able to process the IPC message on time");

                return false;
            }, CancellationToken.None);

            _log.LogDebug("Is threat protection server ready: [{result}]", isThreatProtectionServerReady);

            return isThreatProtectionServerReady;
        }

        private async Task<ThreatProtectionServerState> GetThreatProtectionServerState(
            bool stopThreatProtectionSynchronization = true)
        {
            // A false from the prelauncher maps to Faulted, which WarmUp retries and, if it
            // persists, reports as an inaccessible server.
            var isThreatProtectionRequired =
                await _threatProtectionPrelauncher.Prelaunch(stopThreatProtectionSynchronization);
            if (!isThreatProtectionRequired)
            {
                return ThreatProtectionServerState.Faulted;
            }

            var isGrpcChannelHandlingEnabled = await _tpFeatureConfig.IsThreatProtectionGrpcChannelHandlingEnabled();
            // The channel flag matters only when the feature config turns channel handling on;
            // otherwise Ready is returned without checking it.
            if (isGrpcChannelHandlingEnabled && !_isThreatProtectionGrpcChannelReady)
            {
                return ThreatProtectionServerState.GrpcChannelNotReady;
            }

            return ThreatProtectionServerState.Ready;
        }

        /// <summary>
        /// Stores the channel status sent by the service so the next state check in WarmUp can see
        /// it.
        /// </summary>
        public Task Handle(ThreatProtectionSetGrpcChannelStatusRequest request, CancellationToken cancellationToken)
        {
            _isThreatProtectionGrpcChannelReady = request.ChannelEnabled;

            return Task.CompletedTask;
        }

        private Task OnTimeoutAsync(Context context, TimeSpan timespan, Task task, Exception exception)
        {
            // Reports the timeout to crash reporting, wrapping the exception Polly passes in as an
            // UnableToStartThreatProtectionException.
            _crashReporting.SendException(
                new UnableToStartThreatProtectionException(
                    exception.Message,
                    exception),
                true,
                true);
            _log.LogWarning(
                "Timeout after timespan: [{timespan}], exception triggered: [{exception}], context: [{context}]",
                timespan, exception, context);

            // Throwing TimeoutRejectedException lets the outer fallback turn the timeout into a
            // false result.
            throw new TimeoutRejectedException();
        }
    }
}
