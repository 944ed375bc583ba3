using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Vpn;
using LorbeRel.Resources.Properties;

namespace LorbeRel.Infrastructure.Windows.Settings.WCFService
{
    /// <summary>
    /// Forwards each setting to the background service over WCF, one call per setting.
    /// </summary>
    public class ServiceSettingsManager : IServiceSettingsManager
    {
        private readonly SettingsServiceClient _client;
        private readonly SettingsProxyContractsMapper _mapper;
        private readonly IAppSettingsManager _appSettings;
        /// <summary>
        /// Every communication failure reports this same message whatever the call was.
        /// </summary>
        private readonly string _communicationErrorMessage = Translations.YouAreConnectedToWithCapitalText;

        public ServiceSettingsManager(SettingsServiceClient client, SettingsProxyContractsMapper mapper,
            IAppSettingsManager appSettings)
        {
            _client = client;
            _mapper = mapper;
            _appSettings = appSettings;
        }

        public async Task SetKillSwitch(bool enable, IList<AppInfo> apps)
        {
            await SafeExecute(() => _client.SetKillSwitch(_mapper.Map(enable, apps)));
        }

        public async Task PauseKillSwitch()
        {
            await SafeExecute(() => _client.PauseKillSwitch());
        }

        public async Task UnpauseKillSwitch()
        {
            await SafeExecute(() => _client.UnpauseKillSwitch());
        }

        public async Task SetInternetKillSwitch(bool enable, IList<string> whiteListedApps)
        {
            await SafeExecute(() => _client.SetInternetKillSwitch(_mapper.Map(enable, whiteListedApps)));
        }

        public async Task PauseInternetKillSwitch()
        {
            await SafeExecute(() => _client.PauseInternetKillSwitch());
        }

        public async Task UnpauseInternetKillSwitch()
        {
            await SafeExecute(() => _client.UnpauseInternetKillSwitch());
        }

        public async Task SetLocalNetworkBlock(bool enable)
        {
            await SafeExecute(() => _client.SetLocalNetworkBlock(enable));
        }

        public async Task SetVpnTechnology(VpnTechnology vpnTechnology)
        {
            await SafeExecute(() => _client.SetVpnTechnology(vpnTechnology));
        }

        public async Task SetCanSendAnonymousData(bool canSendAnonymousData)
        {
            await SafeExecute(() => _client.SetCanSendAnonymousData(canSendAnonymousData));
        }

        public async Task SetDeviceId(string deviceId)
        {
            await SafeExecute(() => _client.SetDeviceId(deviceId));
        }

        public async Task SetUpdateChannel(string updateChannel)
        {
            await SafeExecute(() => _client.SetUpdateChannel(updateChannel));
        }

        public async Task ApplyStoredKillSwitchSettings(IList<string> appsToWhiteList)
        {
            await SafeExecute(() => _client.ApplyStoredKillSwitchSettings(appsToWhiteList.ToArray()));
        }

        public async Task SetUserId(int userId)
        {
            await SafeExecute(() => _client.SetUserId(userId));
        }

        public async Task ApplyAllowIncomingConnection(bool allowInComingConnections)
        {
            await SafeExecute(() => _client.SetAllowIncomingConnection(allowInComingConnections));
        }

        public async Task<bool> ToggleInternetUsingLeakBlock(bool enable)
        {
            var result = false;
            await SafeExecute(async () => result = await _client.ToggleInternetUsingLeakBlock(enable));
            return result;
        }

        public async Task SetMeshnetWindowsMultiUserTurnOffEnabled(bool meshnetWindowsMultiUserTurnOffEnabled)
        {
            await SafeExecute(() => _client.SetMeshnetWindowsMultiUserTurnOffEnabled(meshnetWindowsMultiUserTurnOffEnabled));
        }

        public async Task SetPostQuantumCryptographyEnabled(bool postQuantumCryptographyEnabled)
        {
            await SafeExecute(() => _client.SetPostQuantumCryptographyEnabled(postQuantumCryptographyEnabled));
        }

        public async Task RemoveAppStartScheduledTask()
        {
            await SafeExecute(() => _client.RemoveAppStartScheduledTask());
        }

        /// <summary>
        /// Reads the stored settings once for each call. It sends the device ID first and the
        /// update channel second; if the first call fails, the second is never sent.
        /// </summary>
        public async Task ApplyStoredSettings()
        {
            await SetDeviceId(_appSettings.Get().DeviceID);
            await SetUpdateChannel(_appSettings.Get().UpdateChannel);
        }

        /// <summary>
        /// Only CommunicationException and TimeoutException are turned into LorbeRelCoreException,
        /// with the original kept as the inner exception. Any other exception reaches the caller
        /// unchanged.
        /// </summary>
        private async Task SafeExecute(Func<Task> action)
        {
            try
            {
                // The call starts inside the try block, so it catches a fault that is thrown right
                // away as well as one that comes when the task finishes.
                await action.Invoke();
            }
            catch (Exception e) when (e is CommunicationException || e is TimeoutException)
            {
                throw new LorbeRelCoreException(_communicationErrorMessage, e);
            }
        }
    }
}
