/*
 * Prepares the threat protection server for use. WarmUp runs the prelauncher, checks whether the
 * server is ready and, if it is, registers this app's gRPC channel, returning the readiness
 * result. The class also holds a Polly policy built once from the service options. That policy
 * retries a false result and MelranexClientGrpcException without limit, bounds everything with a
 * pessimistic total timeout, and turns the timeout into false after reporting it.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using Melranex.Communication.Ipc.Annotations;
using LorbeRel.Core;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Core.Models.ThreatProtection;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;
using LorbeRel.Shared.Ipc;
using Polly;
using Polly.Timeout;
using Polly.Wrap;

namespace LorbeRel.Application.Core.Services.ThreatProtection
{
    public partial class ThreatProtectionWarmUpController : IThreatProtectionWarmUpController
    {
        private readonly ILog _log = LogProvider.GetLogger(nameof(ThreatProtection));
        private readonly IThreatProtectionPrelauncher _threatProtectionPrelauncher;
        private readonly IServiceChannelClient _threatProtectionServiceChannelClient;
        /// <summary>
        /// Lazy, so the options value is read and the policy is built only when _policy is first
        /// used, and that one instance is then reused.
        /// </summary>
        private readonly Lazy<AsyncPolicyWrap<bool>> _policy;
        private readonly ICrashReporting _crashReporting;
        private readonly IGrpcClientChecker _grpcClientChecker;

        public ThreatProtectionWarmUpController(
            IThreatProtectionPrelauncher threatProtectionPrelauncher,
            IServiceChannelClient threatProtectionServiceChannelClient,
            IOptions<ThreatProtectionServiceOptions> threatProtectionServiceOptions,
            ICrashReporting crashReporting,
            IGrpcClientChecker grpcClientChecker)
        {
            _threatProtectionPrelauncher = threatProtectionPrelauncher;
            _threatProtectionServiceChannelClient = threatProtectionServiceChannelClient;
            _crashReporting = crashReporting;
            _grpcClientChecker = grpcClientChecker;
            _policy = new Lazy<AsyncPolicyWrap<bool>>(() =>
            {
                // Outermost layer: a TimeoutRejectedException from the timeout layer becomes a
                // false result instead of an exception.
                var fallbackTimeout = Policy<bool>
                    .Handle<TimeoutRejectedException>()
                    .FallbackAsync(false);

                // Pessimistic, so the caller is released at TotalTimeout even if the wrapped work
                // ignores cancellation; OnTimeoutAsync runs at that moment.
                var timeout = Policy.TimeoutAsync(
                    threatProtectionServiceOptions.Value.TotalTimeout,
                    TimeoutStrategy.Pessimistic,
                    OnTimeoutAsync);

                // A false result is retried after RetryTimeout each time, with no count limit;
                // only the total timeout ends the loop.
                var repeat = Policy
                    .HandleResult<bool>(b => b == false)
                    .WaitAndRetryForeverAsync(_ => threatProtectionServiceOptions.Value.RetryTimeout);

                // Innermost layer: gRPC client exceptions are retried at once, without limit,
                // logging each retry number; other exceptions pass through every layer.
                var forever = Policy
                    .Handle<MelranexClientGrpcException>()
                    .RetryForeverAsync((e, retry) =>
                    {
                        _log.Debug($"Retrying because error [{e.Message}] has occurred. Returning for [{retry}] time");
                    });

                return fallbackTimeout
                    .WrapAsync(timeout)
                    .WrapAsync(repeat)
                    .WrapAsync(forever);
            });
        }

        public async Task<bool> WarmUp(bool stopThreatProtectionSynchronization = true)
        {
            // A failed prelaunch ends the warm-up with false before any readiness check.
            if (!await _threatProtectionPrelauncher.Prelaunch(stopThreatProtectionSynchronization))
            {
                return false;
            }

            var isServerReady = await IsServerReady();

            if (isServerReady)
            {
                // A failed channel registration is only reported; the returned value still follows
                // readiness alone.
                if (!await _threatProtectionServiceChannelClient.RegisterClientsChannel(IpcServerNames.LorbeRelTPAppGrpcUniqueChannel))
                {
                    _crashReporting.SendException(new ThreatProtectionStartFailedToRegisterClientsChannel($"RegisterClientsChannel failed on pipe: '{IpcServerNames.LorbeRelTPAppGrpcUniqueChannel}'"), true);
                }
            }

            return isServerReady;
        }

        /// <summary>
        /// Reports the timeout with the exception passed in and logs it, then throws
        /// TimeoutRejectedException itself so the outer fallback turns it into false.
        /// </summary>
        private Task OnTimeoutAsync(
            Context context,
            TimeSpan timespan,
            Task task,
            Exception exception)
        {
            _crashReporting.SendException(new UnableToStartThreatProtectionException(exception.Message, exception), true);
            _log.Warn($"Timeout after timespan: [{timespan}], exception triggered: [{exception}], context: [{context}]");

            throw new TimeoutRejectedException();
        }
    }
}
