/*
 * Sends settings changes from the client to the service. Most methods hand GrpcWithFallback a gRPC
 * delegate, a channel delegate and the unidirectional-gRPC feature flag, and that flag is read
 * anew on each call. Each channel delegate creates a fresh in-process channel to
 * "lorberel-service/SettingsManager" and runs the proxy call through SafeExecute with that
 * channel. SetVpnTechnology uses only the channel, and the methods at the end use only gRPC.
 * Base-class error handling reports through LogCrashReporting.
 */
using System.Threading.Tasks;
using Liberation.ServiceModel.Client;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Vpn;
using LorbeRel.Infrastructure.CrashReporting;
using LorbeRel.Infrastructure.gRPC;
using LorbeRel.Infrastructure.Windows.Common;
using LorbeRel.ServiceProxy.Settings;

namespace LorbeRel.Infrastructure.Windows.Settings.WCFService
{
    public class SettingsServiceClient : ManagerClientBase<ISettingsProxy>
    {
        /// <summary>
        /// Makes a new in-process channel for each fallback call; no channel is kept between calls.
        /// </summary>
        private readonly InprocChannelFactory _channelFactory;
        private readonly ISettingsGrpc _settingsGrpc;
        private readonly IGrpcFeatureFlag _grpcFeatureFlag;

        /// <summary>
        /// The base class gets a LogCrashReporting instance for the Safe* wrappers.
        /// </summary>
        public SettingsServiceClient(
            InprocChannelFactory channelFactory,
            ISettingsGrpc settingsGrpc,
            IGrpcFeatureFlag grpcFeatureFlag)
            : base(new LogCrashReporting())
        {
            _channelFactory = channelFactory;
            _settingsGrpc = settingsGrpc;
            _grpcFeatureFlag = grpcFeatureFlag;
        }

        public async Task SetKillSwitch(KillSwitchSettingsProxy killSwitchSettingsProxy)
        {
            // The feature flag is awaited before ExecuteAsync starts, because it is an argument.
            // The two lambdas run only if ExecuteAsync calls them.
            await GrpcWithFallback.ExecuteAsync(
                () => SafeExecuteGrpc(() => _settingsGrpc.SetKillSwitch(killSwitchSettingsProxy)),
                async () =>
                {
                    // A channel is created only on this path, so calls that take the gRPC route
                    // never open one.
                    var channel = _channelFactory.Create<ISettingsProxy>("lorberel-service/SettingsManager");
                    // SafeExecute gets the channel along with the call that uses its proxy.
                    await SafeExecute(async () => await channel.Proxy.SetKillSwitch(killSwitchSettingsProxy), channel);
                },
                await _grpcFeatureFlag.GetIsUnidirectionalGrpcEnabled());
        }

        public async Task PauseKillSwitch()
        {
            // The same gRPC-or-channel pattern, with no arguments.
            await GrpcWithFallback.ExecuteAsync(
                () => SafeExecuteGrpc(() => _settingsGrpc.PauseKillSwitch()),
                async () =>
                {
                    var channel = _channelFactory.Create<ISettingsProxy>("lorberel-service/SettingsManager");
                    await SafeExecute(async () => await channel.Proxy.PauseKillSwitch(), channel);
                },
                await _grpcFeatureFlag.GetIsUnidirectionalGrpcEnabled());
        }

        public async Task UnpauseKillSwitch()
        {
            // The counterpart of PauseKillSwitch, using the same two routes.
            await GrpcWithFallback.ExecuteAsync(
                () => SafeExecuteGrpc(() => _settingsGrpc.UnpauseKillSwitch()),
                async () =>
                {
                    var channel = _channelFactory.Create<ISettingsProxy>("lorberel-service/SettingsManager");
                    await SafeExecute(async () => await channel.Proxy.UnpauseKillSwitch(), channel);
                },
                await _grpcFeatureFlag.GetIsUnidirectionalGrpcEnabled());
        }

        public async Task SetInternetKillSwitch(InternetKillSwitchSettingsProxy killSwitchSettingsProxy)
        {
            // Both routes send the same proxy object built by the mapper.
            await GrpcWithFallback.ExecuteAsync(
                () => SafeExecuteGrpc(() => _settingsGrpc.SetInternetKillSwitch(killSwitchSettingsProxy)),
                async () =>
                {
                    var channel = _channelFactory.Create<ISettingsProxy>("lorberel-service/SettingsManager");
                    await SafeExecute(
                        async () => await channel.Proxy.SetInternetKillSwitch(killSwitchSettingsProxy),
                        channel);
                },
                await _grpcFeatureFlag.GetIsUnidirectionalGrpcEnabled());
        }

        public async Task SetLocalNetworkBlock(bool enable)
        {
            // The flag is passed unchanged to either route.
            await GrpcWithFallback.ExecuteAsync(
                () => SafeExecuteGrpc(() => _settingsGrpc.SetLocalNetworkBlock(enable)),
                async () =>
                {
                    var channel = _channelFactory.Create<ISettingsProxy>("lorberel-service/SettingsManager");
                    await SafeExecute(async () => await channel.Proxy.SetLocalNetworkBlock(enable), channel);
                },
                await _grpcFeatureFlag.GetIsUnidirectionalGrpcEnabled());
        }

        /// <summary>
        /// Unlike its neighbours, this call reads no feature flag and always creates a channel.
        /// </summary>
        public async Task SetVpnTechnology(VpnTechnology vpnTechnology)
        {
            // The gRPC settings service has no SetVpnTechnology, so this goes over the channel only.
            var channel = _channelFactory.Create<ISettingsProxy>("lorberel-service/SettingsManager");
            await SafeExecute(async () => await channel.Proxy.SetVpnTechnology(vpnTechnology), channel);
        }

        public async Task SetCanSendAnonymousData(bool canSendAnonymousData)
        {
            // The same pattern for the anonymous-data preference.
            await GrpcWithFallback.ExecuteAsync(
                () => SafeExecuteGrpc(() => _settingsGrpc.SetCanSendAnonymousData(canSendAnonymousData)),
                async () =>
                {
                    var channel = _channelFactory.Create<ISettingsProxy>("lorberel-service/SettingsManager");
                    await SafeExecute(async () => await channel.Proxy.SetCanSendAnonymousData(canSendAnonymousData), channel);
                },
                await _grpcFeatureFlag.GetIsUnidirectionalGrpcEnabled());
        }

        public async Task PauseInternetKillSwitch()
        {
            // The internet kill switch pauses on its own, apart from PauseKillSwitch.
            await GrpcWithFallback.ExecuteAsync(
                () => SafeExecuteGrpc(() => _settingsGrpc.PauseInternetKillSwitch()),
                async () =>
                {
                    var channel = _channelFactory.Create<ISettingsProxy>("lorberel-service/SettingsManager");
                    await SafeExecute(async () => await channel.Proxy.PauseInternetKillSwitch(), channel);
                },
                await _grpcFeatureFlag.GetIsUnidirectionalGrpcEnabled());
        }

        public async Task UnpauseInternetKillSwitch()
        {
            // The counterpart of PauseInternetKillSwitch.
            await GrpcWithFallback.ExecuteAsync(
                () => SafeExecuteGrpc(() => _settingsGrpc.UnpauseInternetKillSwitch()),
                async () =>
                {
                    var channel = _channelFactory.Create<ISettingsProxy>("lorberel-service/SettingsManager");
                    await SafeExecute(async () => await channel.Proxy.UnpauseInternetKillSwitch(), channel);
                },
                await _grpcFeatureFlag.GetIsUnidirectionalGrpcEnabled());
        }

        public async Task SetDeviceId(string deviceId)
        {
            // The device ID string is forwarded as is, with no checks here.
            await GrpcWithFallback.ExecuteAsync(
                () => SafeExecuteGrpc(() => _settingsGrpc.SetDeviceId(deviceId)),
                async () =>
                {
                    var channel = _channelFactory.Create<ISettingsProxy>("lorberel-service/SettingsManager");
                    await SafeExecute(async () => await channel.Proxy.SetDeviceId(deviceId), channel);
                },
                await _grpcFeatureFlag.GetIsUnidirectionalGrpcEnabled());
        }

        public async Task SetUpdateChannel(string updateChannel)
        {
            // The update channel name is forwarded as is to either route.
            await GrpcWithFallback.ExecuteAsync(
                () => SafeExecuteGrpc(() => _settingsGrpc.SetUpdateChannel(updateChannel)),
                async () =>
                {
                    var channel = _channelFactory.Create<ISettingsProxy>("lorberel-service/SettingsManager");
                    await SafeExecute(async () => await channel.Proxy.SetUpdateChannel(updateChannel), channel);
                },
                await _grpcFeatureFlag.GetIsUnidirectionalGrpcEnabled());
        }

        // The calls below exist on the gRPC service only; the in-process channel has no such operation.
        public async Task ApplyStoredKillSwitchSettings(string[] whitelistApps)
        {
            // The whitelist array goes straight to gRPC, with no fallback.
            await SafeExecuteGrpc(() => _settingsGrpc.ApplyStoredKillSwitchSettings(whitelistApps));
        }

        public async Task SetUserId(int userId)
        {
            await SafeExecuteGrpc(() => _settingsGrpc.SetUserId(userId));
        }

        public async Task SetAllowIncomingConnection(bool allowIncomingConnection)
        {
            await SafeExecuteGrpc(() => _settingsGrpc.SetAllowIncomingConnection(allowIncomingConnection));
        }

        /// <summary>
        /// SafeExecuteTaskOfT returns the bool that the gRPC call gives back.
        /// </summary>
        public async Task<bool> ToggleInternetUsingLeakBlock(bool enable)
        {
            return await SafeExecuteTaskOfT(() => _settingsGrpc.ToggleInternetUsingLeakBlock(enable));
        }

        /// <summary>
        /// This is a read-only query over gRPC, wrapped the same way as the toggle above.
        /// </summary>
        public async Task<bool> IsLeakBlockEnabled()
        {
            return await SafeExecuteTaskOfT(() => _settingsGrpc.IsLeakBlockEnabled());
        }

        public async Task SetMeshnetWindowsMultiUserTurnOffEnabled(bool meshnetWindowsMultiUserTurnOffEnabled)
        {
            // gRPC only, so there is no channel path if the gRPC call fails.
            await SafeExecuteGrpc(() => _settingsGrpc.SetMeshnetWindowsMultiUserTurnOffEnabled(meshnetWindowsMultiUserTurnOffEnabled));
        }

        public async Task SetPostQuantumCryptographyEnabled(bool postQuantumCryptographyEnabled)
        {
            // The flag is passed through SafeExecuteGrpc with no fallback.
            await SafeExecuteGrpc(() => _settingsGrpc.SetPostQuantumCryptographyEnabled(postQuantumCryptographyEnabled));
        }

        public async Task RemoveAppStartScheduledTask()
        {
            // Takes no arguments and is sent over gRPC only.
            await SafeExecuteGrpc(() => _settingsGrpc.RemoveAppStartScheduledTask());
        }
    }
}
