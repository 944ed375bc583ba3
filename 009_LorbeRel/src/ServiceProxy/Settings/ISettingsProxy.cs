using System.ServiceModel;
using System.Threading.Tasks;
using LorbeRel.Core.Vpn;

namespace LorbeRel.ServiceProxy.Settings
{
    /// <summary>
    /// All setters are one-way: the caller never learns whether the service applied a setting.
    /// </summary>
    [ServiceContract]
    public interface ISettingsProxy
    {
        /// <summary>
        /// One-way, so errors while applying settings do not reach the caller.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        Task SetKillSwitch(KillSwitchSettingsProxy settings);

        /// <summary>
        /// Kept separate from SetKillSwitch and takes its own settings type.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        Task SetInternetKillSwitch(InternetKillSwitchSettingsProxy settings);

        /// <summary>
        ///     Settings setter for vpn technology.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        Task SetVpnTechnology(VpnTechnology vpnTechnology);

        /// <summary>
        ///     Settings setter for local network block.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        Task SetLocalNetworkBlock(bool enable);

        /// <summary>
        ///     Settings setter for sharing anonymous data consent.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        Task SetCanSendAnonymousData(bool canSendAnonymousData);

        /// <summary>
        ///     Pause Internet Kill Switch
        /// </summary>
        [OperationContract(IsOneWay = true)]
        Task PauseInternetKillSwitch();

        /// <summary>
        ///     Unpause Internet Kill Switch
        /// </summary>
        [OperationContract(IsOneWay = true)]
        Task UnpauseInternetKillSwitch();

        /// <summary>
        ///     Pause Kill Switch
        /// </summary>
        [OperationContract(IsOneWay = true)]
        Task PauseKillSwitch();

        /// <summary>
        ///     Unpause Kill Switch
        /// </summary>
        [OperationContract(IsOneWay = true)]
        Task UnpauseKillSwitch();

        /// <summary>
        /// Sets DeviceId to service settings.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        Task SetDeviceId(string deviceId);
        
        /// <summary>
        ///     Settings setter for update channel.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        Task SetUpdateChannel(string updateChannel);
    }
}
