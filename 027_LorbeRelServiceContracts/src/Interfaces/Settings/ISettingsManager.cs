/*
 * Contract for reading and writing the service's user-facing settings: kill switch, internet kill
 * switch, local network block, split tunneling, update channel, incoming connections, meshnet
 * multi-user turn-off and post-quantum cryptography. All calls are synchronous except the internet
 * kill switch setter, which returns a Task. The kill switch can only be read here.
 */
using LorbeRel.Service.Contracts.Models;
using System;
using System.Threading.Tasks;

namespace LorbeRel.Service.Contracts.Interfaces.Settings
{
    public interface ISettingsManager
    {
        int UserId { get; set; }

        KillSwitchSettings GetKillSwitchSettings();
        InternetKillSwitchSettings GetInternetKillSwitchSettings();
        Task SetInternetKillSwitchSettings(InternetKillSwitchSettings settings);

        void SetLocalNetworkBlockSettings(bool enable);

        bool GetLocalNetworkBlockSettings();

        SplitTunnelingSettings GetSplitTunnelingSettings();

        void SetSplitTunnelingSettings(SplitTunnelingSettings settings);

        void SetUpdateChannel(string updateChannel);

        string GetUpdateChannel();

        void SetAllowIncomingConnection(bool allowIncomingConnection);

        bool GetAllowIncomingConnection();

        /// <summary>
        /// Only the incoming-connection setting has a change event here.
        /// </summary>
        event EventHandler AllowIncomingConnectionChanged;

        void SetMeshnetWindowsMultiUserTurnOffEnabled(bool isMeshnetWindowsMultiUserTurnOffEnabled);

        bool IsMeshnetWindowsMultiUserTurnOffEnabled();

        void SetPostQuantumCryptographyEnabled(bool isPostQuantumCryptographyEnabled);

        bool IsPostQuantumCryptographyEnabled();
    }
}
