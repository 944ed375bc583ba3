/*
 * Talks to the WFP side of threat protection through a named-pipe gRPC caller obtained from pipe
 * discovery. Enabling and disabling the WFP rule are single calls. The running check repeatedly
 * looks for the pipe channel under a retry policy built from the configured settings.
 */
using LorbeRel.Infrastructure.ThreatProtection.Clients;
namespace LorbeRel.Infrastructure.ThreatProtection
{
    using System;
    using System.Threading.Tasks;

    using global::Grpc.Core;
    using Microsoft.Extensions.Options;

    using LorbeRel.Infrastructure.ThreatProtection.Interfaces;
    using LorbeRel.ServiceProxy.ThreatProtection;

    using Melranex.Communication.Ipc.Discovery;

    using Polly;

    using Polly.Retry;

    public class ThreatProtectionWFPProxyClient : IThreatProtectionWFPProxyClient
    {
        private readonly PipeCaller<IThreatProtectionWFPGrpc> _threatProtectionWFPGrpc;
        private readonly AsyncRetryPolicy<bool> _threatProtectionWFPRetryPolicy;

        public ThreatProtectionWFPProxyClient(
            IOptions<ThreatProtectionWFPProxyGrpcCallSettings> settings,
            IPipeDiscovery pipeDiscovery)
        {
            this._threatProtectionWFPGrpc = pipeDiscovery.GetCaller<IThreatProtectionWFPGrpc>();
            // Retries when the result is false or an RpcException is thrown, up to RetryCount
            // extra attempts. The wait before attempt n is BaseRetryTimeoutSeconds raised to n.
            // With base 2 and three retries, the waits are 2, 4 and 8 seconds, so a missing
            // channel returns false after about 14 seconds. A base of 1 gives a one-second wait
            // each time.
            this._threatProtectionWFPRetryPolicy = Policy
                .HandleResult(false)
                .Or<RpcException>()
                .WaitAndRetryAsync(
                    settings.Value.RetryCount,
                    retryAttempt => TimeSpan.FromSeconds(Math.Pow(settings.Value.BaseRetryTimeoutSeconds, retryAttempt)));
        }

        public async Task DisableThreatProtectionWFPRule()
        {
            await this._threatProtectionWFPGrpc.InvokeFirst(c => c.DisableThreatProtectionWFPRule());
        }

        public async Task<bool> EnableThreatProtectionWFPRule()
        {
            // false is passed as the default value to InvokeFirstOrDefault.
            return await this._threatProtectionWFPGrpc.InvokeFirstOrDefault(c => c.EnableThreatProtectionWFPRule(), false);
        }

        public async Task<bool> IsServiceRunning()
        {
            // ChannelExists is read inside the lambda, so every retry checks the channel again
            // rather than reusing the first answer.
            return await this._threatProtectionWFPRetryPolicy.ExecuteAsync(() => Task.FromResult(this._threatProtectionWFPGrpc.ChannelExists));
        }
    }
}
