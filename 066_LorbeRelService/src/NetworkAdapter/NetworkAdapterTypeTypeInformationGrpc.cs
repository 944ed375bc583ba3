using Melranex.Communication.Ipc.Annotations;
using LorbeRel.Core.Models.NetworkAdapter;
using LorbeRel.ServiceProxy.NetworkAdapter;
using System.Threading.Tasks;
using LorbeRel.Service.Contracts.Interfaces.NetworkAdapter;

namespace LorbeRel.Service.NetworkAdapter
{
    /// <summary>
    /// Reduces the adapter information to description and type for IPC callers.
    /// </summary>
    [GrpcService]
    public class NetworkAdapterTypeTypeInformationGrpc : INetworkAdapterTypeInformationGrpc, IGrpcService<INetworkAdapterTypeInformationGrpc>
    {
        private readonly IMainNetworkAdapterInformationRepository _mainNetworkAdapterInformationRepository;

        public NetworkAdapterTypeTypeInformationGrpc(IMainNetworkAdapterInformationRepository mainNetworkAdapterInformationRepository)
        {
            _mainNetworkAdapterInformationRepository = mainNetworkAdapterInformationRepository;
        }

        public async Task<NetworkAdapterTypeInformation> GetMainNetworkAdapterInformation()
        {
            var networkAdapterInformation = _mainNetworkAdapterInformationRepository.GetAndUpdateMainNetworkAdapterInformation();

            // Callers get Empty instead of null when no main adapter is found.
            if (networkAdapterInformation == null)
            {
                return NetworkAdapterTypeInformation.Empty;
            }
            else
            {
                return new NetworkAdapterTypeInformation(networkAdapterInformation.Description, networkAdapterInformation.Type);
            }
        }
    }
}
