/*
 * Asynchronous contract for pushing client settings into the service: kill switch and internet
 * kill switch state and pausing, local network and leak blocking, user and device identity, update
 * channel, meshnet and cryptography flags, and service control. Three calls return bool; every
 * other call returns a plain Task.
 */
using System.Threading.Tasks;

namespace LorbeRel.ServiceProxy.Settings
{
    public interface ISettingsGrpc
    {
        Task ApplyStoredKillSwitchSettings(string[] whitelistApps);
        Task SetInternetKillSwitch(InternetKillSwitchSettingsProxy settings);
        Task SetLocalNetworkBlock(bool enable);
        /// <summary>
        /// Pause and unpause come as pairs, one pair for the internet kill switch and one for the
        /// kill switch.
        /// </summary>
        Task PauseInternetKillSwitch();
        Task UnpauseInternetKillSwitch();
        Task PauseKillSwitch();
        Task UnpauseKillSwitch();
        Task SetUserId(int userId);
        Task SetUpdateChannel(string updateChannel);
        Task SetAllowIncomingConnection(bool allowIncomingConnection);
        Task ChangeUserConnectionPreference(bool userRequestedDisconnect);
        Task<bool> IsLeakBlockEnabled();
        Task<bool> ToggleInternetUsingLeakBlock(bool enable);
        Task SetMeshnetWindowsMultiUserTurnOffEnabled(bool meshnetWindowsMultiUserTurnOffEnabled);
        Task SetPostQuantumCryptographyEnabled(bool postQuantumCryptographyEnabled);
        Task RemoveAppStartScheduledTask();
        Task SetKillSwitch(KillSwitchSettingsProxy settings);
        Task SetCanSendAnonymousData(bool canSendAnonymousData);
        Task SetDeviceId(string deviceId);
        Task StopService(string serviceName);
        Task<bool> ChangeServiceStartType(string serviceName, bool autoStart);
    }
}
