/*
 * Routes threat-protection settings calls to either an IPC or a TCP client. Each routed method
 * wraps both transport calls in lambdas, awaits GetIsThreatProtectionIpcEnabled afresh, and passes
 * both calls and the flag to GrpcWithFallback.ExecuteAsync, returning whatever it yields. The
 * version query is the one member that skips the flag.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Infrastructure.gRPC;
using LorbeRel.Infrastructure.ThreatProtection.Interfaces;

namespace LorbeRel.Infrastructure.ThreatProtection.Clients
{
    public class ThreatProtectionSettingsClient : IThreatProtectionSettingsClient
    {
        private readonly IThreatProtectionSettingsTcpClient _tcpClient;
        private readonly IThreatProtectionSettingsIpcClient _ipcClient;
        private readonly IGrpcFeatureFlag _grpcFlag;
        private readonly ICrashReporting _crashReporting;

        public ThreatProtectionSettingsClient(
            IThreatProtectionSettingsTcpClient tcpClient,
            IThreatProtectionSettingsIpcClient ipcClient,
            IGrpcFeatureFlag grpcFlag,
            ICrashReporting crashReporting)
        {
            _tcpClient = tcpClient;
            _ipcClient = ipcClient;
            _grpcFlag = grpcFlag;
            _crashReporting = crashReporting;
        }

        public async Task SetThreatProtectionSettings(ThreatProtectionSettings settings)
        {
            await GrpcWithFallback.ExecuteAsync(
                () => _ipcClient.SetThreatProtectionSettings(settings),
                () => _tcpClient.SetThreatProtectionSettings(settings),
                await _grpcFlag.GetIsThreatProtectionIpcEnabled());
        }

        /// <summary>
        /// The token is neither checked nor stored; it lives only inside the two lambdas for this
        /// one call.
        /// </summary>
        public async Task UpdateToken(string token)
        {
            await GrpcWithFallback.ExecuteAsync(
                () => _ipcClient.UpdateToken(token),
                () => _tcpClient.UpdateToken(token),
                await _grpcFlag.GetIsThreatProtectionIpcEnabled());
        }

        /// <summary>
        /// The bool comes straight from whichever transport call the helper runs; userName and
        /// domainName go through unchecked, so null or empty values reach the transport as given.
        /// </summary>
        public async Task<bool> FirefoxForUserShouldBeClosed(string userName, string domainName)
        {
            return await GrpcWithFallback.ExecuteAsync(
                () => _ipcClient.FirefoxForUserShouldBeClosed(userName, domainName),
                () => _tcpClient.FirefoxForUserShouldBeClosed(userName, domainName),
                await _grpcFlag.GetIsThreatProtectionIpcEnabled());
        }

        /// <summary>
        /// Asked over IPC only: the TCP channel has no version query.
        /// </summary>
        public Task<string> GetThreatProtectionVersion()
        {
            // Because the flag is never read, this reaches IPC even when the flag is false, and
            // the task is handed back unawaited.
            return _ipcClient.GetThreatProtectionVersion();
        }
    }
}
