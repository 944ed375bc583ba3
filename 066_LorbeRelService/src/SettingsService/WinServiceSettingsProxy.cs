/*
 * Receives settings changes from the client over a single-instance WCF endpoint that handles one
 * call at a time. Each change goes to the matching component: the kill switch and internet kill
 * switch managers, the local network block manager, the settings manager, or the static
 * ServiceInstaller for Windows service control. Contract objects from the client are converted to
 * internal models by the mapper before they are passed on. Almost every method does its work
 * synchronously and then returns a completed task; only SetLocalNetworkBlock hands back the
 * manager's own task.
 */
using Liberation.DataTransfer;
using Melranex.Logging;
using LorbeRel.Core.Models.Settings;
using LorbeRel.ServiceProxy.Settings;
using LorbeRel.Service.Application;
using LorbeRel.Service.InternetKillSwitch;
using LorbeRel.Service.KillSwitch;
using LorbeRel.Service.LocalNetworking;
using LorbeRel.Service.Settings;
using LorbeRel.Service.VpnService;
using LorbeRel.Shared;
using System.ServiceModel;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.ErrorHandling;

namespace LorbeRel.Service.SettingsService
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single)]
    public class WinServiceSettingsProxy :
        ServiceErrorHandler,
        ISettingsProxy
    {
        private readonly KillSwitchSettingsManager _killSwitchSettingsManager;
        private readonly InternetKillSwitchSettingsManager _internetKillSwitchSettingsManager;
        private readonly LocalNetworkBlockSettingsManager _localNetworkBlockSettingsManager;
        private readonly ProxyContractsMapper _mapper;
        private readonly ISettingsManager _settings;
        private readonly IFeatureConfigChannelUpdater _featureConfigChannelUpdater;

        public WinServiceSettingsProxy(
            KillSwitchSettingsManager killSwitchSettingsManager,
            InternetKillSwitchSettingsManager internetKillSwitchSettingsManager,
            LocalNetworkBlockSettingsManager localNetworkBlockSettingsManager,
            ProxyContractsMapper mapper,
            ISettingsManager settings,
            ICrashReporting crashReporting,
            IFeatureConfigChannelUpdater featureConfigChannelUpdater) : base(crashReporting)
        {
            _killSwitchSettingsManager = killSwitchSettingsManager;
            _internetKillSwitchSettingsManager = internetKillSwitchSettingsManager;
            _localNetworkBlockSettingsManager = localNetworkBlockSettingsManager;
            _mapper = mapper;
            _settings = settings;
            _featureConfigChannelUpdater = featureConfigChannelUpdater;
        }

        public Task StopService(string serviceName)
        {
            // The named service is stopped through ServiceInstaller before the completed task is
            // returned.
            ServiceInstaller.StopService(serviceName);
            return Task.CompletedTask;
        }

        public Task<bool> ChangeServiceStartType(string serviceName, bool autoStart)
        {
            // The boolean from ChangeStartType is passed back to the caller unchanged.
            return Task.FromResult(ServiceInstaller.ChangeStartType(serviceName, autoStart));
        }

        public Task SetKillSwitch(KillSwitchSettingsProxy settings)
        {
            // The settings argument goes through Guard.NotNull before mapping, and only the mapped
            // model, not the contract, reaches the manager.
            Guard.NotNull(settings, nameof(settings));
            _killSwitchSettingsManager.SetKillSwitchSettings(_mapper.Map(settings));
            return Task.CompletedTask;
        }

        public Task PauseKillSwitch()
        {
            // Pause and Unpause only forward to the manager; any state they change is held there,
            // not in this proxy.
            _killSwitchSettingsManager.Pause();
            return Task.CompletedTask;
        }

        public Task UnpauseKillSwitch()
        {
            _killSwitchSettingsManager.Unpause();
            return Task.CompletedTask;
        }

        public Task SetDeviceId(string deviceId)
        {
            _settings.SetDeviceId(deviceId);
            return Task.CompletedTask;
        }

        public Task SetInternetKillSwitch(InternetKillSwitchSettingsProxy settings)
        {
            Guard.NotNull(settings, nameof(settings));
            _internetKillSwitchSettingsManager.SetInternetKillSwitch(_mapper.Map(settings));
            return Task.CompletedTask;
        }

        public Task SetLocalNetworkBlock(bool enable)
        {
            // Unlike the other setters, this returns the manager's task, so the client call
            // completes only when that task does.
            return _localNetworkBlockSettingsManager.SetLocalNetworkBlock(enable);
        }

        public Task SetCanSendAnonymousData(bool canSendAnonymousData)
        {
            _settings.SetCanSendAnonymousData(canSendAnonymousData);
            return Task.CompletedTask;
        }

        public Task PauseInternetKillSwitch()
        {
            // Pausing and unpausing the internet kill switch only forward to its manager, in the
            // same way as the kill switch calls above.
            _internetKillSwitchSettingsManager.PauseKillSwitch();
            return Task.CompletedTask;
        }

        public Task UnpauseInternetKillSwitch()
        {
            _internetKillSwitchSettingsManager.UnpauseKillSwitch();
            return Task.CompletedTask;
        }

        public Task SetUpdateChannel(string updateChannel)
        {
            // The channel is stored in settings first and then passed to the feature config
            // channel updater, so one call updates both with the same value.
            _settings.SetUpdateChannel(updateChannel);
            _featureConfigChannelUpdater.SetUpdateChannels(updateChannel);
            return Task.CompletedTask;
        }

        public Task SetAllowIncomingConnection(bool allowIncomingConnection)
        {
            _settings.SetAllowIncomingConnection(allowIncomingConnection);
            return Task.CompletedTask;
        }
    }
}
