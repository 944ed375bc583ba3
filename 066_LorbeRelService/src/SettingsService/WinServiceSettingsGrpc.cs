/*
 * Takes settings changes from clients and hands each one to the component that owns it: kill
 * switch, internet kill switch, local network block, stored settings, the feature config channel,
 * the leak guard and the registry. Proxy types are converted to contract types by
 * ProxyContractsMapper before they reach a manager. Most methods finish synchronously and return a
 * completed task. Only the local network block, leak protection reapplication and the stored kill
 * switch path await real work.
 */
using System.Threading.Tasks;
using LorbeRel.Shared;
using Melranex.Communication.Ipc.Annotations;
using LorbeRel.Core.Interfaces.WindowsRegistry;
using LorbeRel.Service.Contracts.Interfaces.InternetKillSwitch;
using LorbeRel.Service.Contracts.Interfaces.Security;
using LorbeRel.Service.FeatureConfig;
using LorbeRel.Service.KillSwitch;
using LorbeRel.Service.LocalNetworking;
using LorbeRel.Service.Settings;
using LorbeRel.ServiceProxy.Settings;
using LorbeRel.Service.Contracts.Configuration;

namespace LorbeRel.Service.SettingsService
{
    /// <summary>
    /// The class using by a gRPC service to allow configuring the service settings. 
    /// </summary>
    public sealed class WinServiceSettingsGrpc : IGrpcService<ISettingsGrpc>,  ISettingsGrpc
    {
        private readonly KillSwitchSettingsManager _killSwitchSettingsManager;
        private readonly IInternetKillSwitchSettingsManager _internetKillSwitchSettingsManager;
        private readonly LocalNetworkBlockSettingsManager _localNetworkBlockSettingsManager;
        /// <summary>
        /// Read as well as written: ApplyStoredKillSwitchSettings takes the enabled flag from it.
        /// </summary>
        private readonly SettingsManager _settings;
        private readonly IFeatureConfigChannelUpdater _featureConfigChannelUpdater;
        private readonly ILeakGuard _leakGuard;
        private readonly IRegistryFacade _registryFacade;

        public WinServiceSettingsGrpc(KillSwitchSettingsManager killSwitchSettingsManager,
            IInternetKillSwitchSettingsManager internetKillSwitchSettingsManager,
            LocalNetworkBlockSettingsManager localNetworkBlockSettingsManager,
            SettingsManager settings,
            IFeatureConfigChannelUpdater featureConfigChannelUpdater,
            ILeakGuard leakGuard,
            IRegistryFacade registryFacade)
        {
            _killSwitchSettingsManager = killSwitchSettingsManager;
            _internetKillSwitchSettingsManager = internetKillSwitchSettingsManager;
            _localNetworkBlockSettingsManager = localNetworkBlockSettingsManager;
            _settings = settings;
            _featureConfigChannelUpdater = featureConfigChannelUpdater;
            _leakGuard = leakGuard;
            _registryFacade = registryFacade;
        }

        /// <inheritdoc/>
        public async Task StopService(string serviceName)
        {
            // Runs synchronously, so the returned task completes only after the stop call has
            // returned.
            ServiceInstaller.StopService(serviceName);
            await Task.CompletedTask;
        }

        /// <inheritdoc/>
        public async Task<bool> ChangeServiceStartType(string serviceName, bool autoStart)
            => await Task.FromResult(ServiceInstaller.ChangeStartType(serviceName, autoStart));

        /// <inheritdoc/>
        public async Task SetKillSwitch(KillSwitchSettingsProxy settings)
        {
            // A null proxy is rejected before mapping, so the mapper and the manager never receive
            // null.
            Guard.NotNull(settings, nameof(settings));
            _killSwitchSettingsManager.SetKillSwitchSettings(ProxyContractsMapper.Map(settings));
            await Task.CompletedTask;
        }

        /// <inheritdoc/>
        public async Task PauseKillSwitch()
        {
            _killSwitchSettingsManager.Pause();
            await Task.CompletedTask;
        }

        /// <inheritdoc/>
        public async Task UnpauseKillSwitch()
        {
            _killSwitchSettingsManager.Unpause();
            await Task.CompletedTask;
        }

        /// <inheritdoc/>
        public async Task SetDeviceId(string deviceId)
        {
            _settings.SetDeviceId(deviceId);
            await Task.CompletedTask;
        }

        /// <inheritdoc/>
        public async Task SetUpdateChannel(string updateChannel)
        {
            // The channel is stored first and then handed to the feature config updater, so both
            // hold the same string.
            _settings.SetUpdateChannel(updateChannel);
            _featureConfigChannelUpdater.SetUpdateChannels(updateChannel);
            await Task.CompletedTask;
        }

        /// <inheritdoc/>
        public async Task SetInternetKillSwitch(InternetKillSwitchSettingsProxy settings)
        {
            // Rejects null before mapping, as SetKillSwitch does.
            Guard.NotNull(settings, nameof(settings));
            _internetKillSwitchSettingsManager.SetInternetKillSwitch(ProxyContractsMapper.Map(settings));
            await Task.CompletedTask;
        }

        /// <inheritdoc/>
        public async Task SetLocalNetworkBlock(bool enable)
        {
            // Awaits the manager, so the caller's task finishes only once the block change has
            // completed.
            await _localNetworkBlockSettingsManager.SetLocalNetworkBlock(enable);
            await Task.CompletedTask;
        }

        /// <inheritdoc/>
        public async Task SetCanSendAnonymousData(bool canSendAnonymousData)
        {
            // Consent is saved in the service settings and then mirrored into the registry, so the
            // two stores end up with the same value.
            _settings.SetCanSendAnonymousData(canSendAnonymousData);
            _registryFacade.SetDiagnosticsConsent(canSendAnonymousData);
            await Task.CompletedTask;
        }

        /// <inheritdoc/>
        public async Task PauseInternetKillSwitch()
        {
            _internetKillSwitchSettingsManager.PauseKillSwitch();
            await Task.CompletedTask;
        }

        /// <inheritdoc/>
        public async Task UnpauseInternetKillSwitch()
        {
            _internetKillSwitchSettingsManager.UnpauseKillSwitch();
            await Task.CompletedTask;
        }

        public async Task SetAllowIncomingConnection(bool allowIncomingConnection)
        {
            _settings.SetAllowIncomingConnection(allowIncomingConnection);
            await Task.CompletedTask;
        }

        /// <inheritdoc/>
        public Task ChangeUserConnectionPreference(bool userRequestedDisconnect)
        {
            // The flag goes straight to the leak guard, and a completed task is returned without
            // any awaiting.
            _leakGuard.ChangeUserConnectionPreference(userRequestedDisconnect);
            return Task.CompletedTask;
        }

        /// <inheritdoc/>
        public async Task<bool> IsLeakBlockEnabled()
        {
            // Reads the leak guard's current state on each call.
            return await Task.FromResult(_leakGuard.IsLeakBlockEnabled());
        }

        /// <inheritdoc/>
        public async Task<bool> ToggleInternetUsingLeakBlock(bool enable)
        {
            // True turns the leak block off and returns the leak guard's result. False reapplies
            // protection and then reports whether the block is on. For example, false followed by
            // a successful reapply returns true.
            if (enable)
            {
                return _leakGuard.DisableNDivertLeakBlock();
            }
            else
            {
                // Awaited before the state is read, so the returned value reflects the reapplied
                // protection.
                await _leakGuard.ReapplyLeakProtection();
                return _leakGuard.IsLeakBlockEnabled();
            }
        }

        /// <inheritdoc/>
        public Task ApplyStoredKillSwitchSettings(string[] whitelistApps)
        {
            // Rebuilds the internet kill switch settings from two sources: the enabled flag stored
            // in settings and the whitelist supplied by the caller. For example, a stored true
            // with ["a.exe"] reapplies an enabled switch that allows only that app. The manager's
            // task is returned, so the caller awaits the real work.
            return _internetKillSwitchSettingsManager.SetInternetKillSwitch(ProxyContractsMapper.Map(new InternetKillSwitchSettingsProxy
            {
                Enabled = _settings.GetInternetKillSwitchSettings().IsEnabled,
                WhitelistApps = whitelistApps
            }));
        }

        /// <inheritdoc/>
        public Task SetUserId(int userId)
        {
            // Assigned straight to the settings property, with no other component told of the
            // change.
            _settings.UserId = userId;
            return Task.CompletedTask;
        }

        /// <inheritdoc/>
        public Task SetMeshnetWindowsMultiUserTurnOffEnabled(bool meshnetWindowsMultiUserTurnOffEnabled)
        {
            // Stored in settings only; nothing else is notified from here.
            _settings.SetMeshnetWindowsMultiUserTurnOffEnabled(meshnetWindowsMultiUserTurnOffEnabled);
            return Task.CompletedTask;
        }

        /// <inheritdoc/>
        public Task SetPostQuantumCryptographyEnabled(bool postQuantumCryptographyEnabled)
        {
            // Stored in settings only, like the multi-user flag above.
            _settings.SetPostQuantumCryptographyEnabled(postQuantumCryptographyEnabled);
            return Task.CompletedTask;
        }

        /// <inheritdoc/>
        public Task RemoveAppStartScheduledTask()
        {
            // No part names the app-start scheduled task, so there is nothing to remove here.
            return Task.CompletedTask;
        }
    }
}
