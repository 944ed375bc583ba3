using System.Net;
using System.ServiceModel;
using System.Threading.Tasks;
using LorbeRel.Core.Meshnet;
using LorbeRel.Core.Models.Meshnet.Contracts;
using LorbeRel.Core.Vpn;
using MeshnetMap = LorbeRel.Core.Models.Meshnet.Contracts.MeshnetMap;

namespace LorbeRel.ServiceProxy.Meshnet
{
    /// <summary>
    /// Callers must implement IMeshnetEventsCallback, because the service calls back on that
    /// contract through the duplex channel.
    /// </summary>
    [ServiceContract(CallbackContract = typeof(IMeshnetEventsCallback))]
    public interface IMeshnetManagerTunnel : IChannelRegister
    {
        /// <summary>
        /// Returns current meshnet public key (base64 encoded)
        /// </summary>
        [OperationContract(IsOneWay = false)]
        Task<string?> GetPublicKey();

        /// <summary>
        /// Enable meshnet.
        /// </summary>
        [OperationContract(IsOneWay = false)]
        Task<MeshnetReturnStatus> EnableMeshnet();

        /// <summary>
        /// Disable meshnet.
        /// </summary>
        [OperationContract(IsOneWay = false)]
        Task<MeshnetReturnStatus> DisableMeshnet();

        /// <summary>
        /// Setup Meshnet tunnel
        /// </summary>
        [OperationContract(IsOneWay = true)]
        Task Setup(MeshnetMap mapSettings, string[] dnsAddresses);

        /// <summary>
        /// Reapply peers permissions
        /// </summary>
        [OperationContract(IsOneWay = false)]
        Task<MeshnetReturnStatus> ReapplyPeersPermissions(IPAddress[] whiteList);

        /// <summary>
        /// Delete a remote device
        /// </summary>
        [OperationContract(IsOneWay = false)]
        Task<MeshnetReturnStatus> DeleteDevice(MeshnetDeviceProxy meshnetDevice);

        /// <summary>
        /// Gets the meshnet state
        /// </summary>
        [OperationContract(IsOneWay = false)]
        Task<Core.Models.Meshnet.MeshnetState> GetMeshnetState();

        /// <summary>
        /// Return current machine UUID
        /// </summary>
        [OperationContract(IsOneWay = false)]
        Task<string?> GetMachineUUID();

        /// <summary>
        /// Return current meshnet device IP
        /// </summary>
        [OperationContract(IsOneWay = false)]
        Task<string?> GetMeshnetDeviceIP();

        /// <summary>
        /// Call to remove applied meshnet rules from device
        /// </summary>
        [OperationContract(IsOneWay = false)]
        Task DisableAppliedRules();
    }
}
