/*
 * Gives callers a single Stop for WinServiceManager, routed to either an IPC or a TCP client. Stop
 * wraps both transport calls in lambdas, awaits GetIsThreatProtectionIpcEnabled on each call, and
 * passes all three to GrpcWithFallback.ExecuteAsync, which decides which call runs.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Infrastructure.gRPC;
using LorbeRel.Infrastructure.ThreatProtection.Interfaces;

namespace LorbeRel.Infrastructure.ThreatProtection.Clients
{
    public class WinServiceManagerClient : IWinServiceManagerClient
    {
        private readonly IWinServiceManagerTcpClient _tcpClient;
        private readonly IWinServiceManagerIpcClient _ipcClient;
        private readonly IGrpcFeatureFlag _grpcFlag;
        private readonly ICrashReporting _crashReporting;

        public WinServiceManagerClient(
            IWinServiceManagerTcpClient tcpClient,
            IWinServiceManagerIpcClient ipcClient,
            IGrpcFeatureFlag grpcFlag,
            ICrashReporting crashReporting)
        {
            _tcpClient = tcpClient;
            _ipcClient = ipcClient;
            _grpcFlag = grpcFlag;
            _crashReporting = crashReporting;
        }

        public async Task Stop()
        {
            // Nothing is cached, so the flag lookup happens again on every Stop.
            await GrpcWithFallback.ExecuteAsync(
                () => _ipcClient.Stop(),
                () => _tcpClient.Stop(),
                await _grpcFlag.GetIsThreatProtectionIpcEnabled());
        }
    }
}
