/*
 * Declares the calls that push settings to the background service: kill switches, local network
 * and incoming connection blocks, leak block, user id, update channel, data consent and two
 * feature toggles. Every call is asynchronous, and the internet and app kill switches each have
 * their own pause and unpause pair.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Core.Interfaces.Settings
{
    public interface IServiceSettingsManager
    {
        /// <summary>
        /// The internet kill switch takes allowed apps as strings, while the app kill switch takes
        /// AppInfo objects.
        /// </summary>
        Task ApplyStoredKillSwitchSettings(IList<string> appsToWhiteList);

        Task SetInternetKillSwitch(bool enable, IList<string> appsToWhiteList);

        Task SetLocalNetworkBlock(bool enable);

        /// <summary>
        /// The app kill switch: the service ends the listed apps when the tunnel goes down.
        /// </summary>
        Task SetKillSwitch(bool enable, IList<AppInfo> apps);

        Task PauseInternetKillSwitch();

        Task UnpauseInternetKillSwitch();

        Task PauseKillSwitch();

        Task UnpauseKillSwitch();

        Task SetUserId(int userId);

        Task SetUpdateChannel(string updateChannel);

        Task SetCanSendAnonymousData(bool canSendAnonymousData);

        Task ApplyStoredSettings();

        Task ApplyAllowIncomingConnection(bool allowInComingConnections);

        Task<bool> ToggleInternetUsingLeakBlock(bool enable);

        Task SetMeshnetWindowsMultiUserTurnOffEnabled(bool meshnetWindowsMultiUserTurnOffEnabled);

        Task SetPostQuantumCryptographyEnabled(bool postQuantumCryptographyEnabled);
        Task RemoveAppStartScheduledTask();

        Task<bool> IsLeakBlockEnabled();
    }
}
