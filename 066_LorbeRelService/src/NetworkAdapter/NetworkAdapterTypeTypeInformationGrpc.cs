/*
 * Serves two gRPC queries about network adapters. One returns the main adapter's description and
 * type from the five-second repository cache; the other returns the state of the Valsalia adapter,
 * which is looked up fresh on every call.
 */
using Melranex.Communication.Ipc.Annotations;
using LorbeRel.Core.Models.NetworkAdapter;
using LorbeRel.ServiceProxy.NetworkAdapter;
using System.Threading.Tasks;
using LorbeRel.Service.Contracts.Interfaces.NetworkAdapter;
using System;
using System.Net.NetworkInformation;
using Liberation.OS.Devices;
using LorbeRel.Core.Enums;

namespace LorbeRel.Service.NetworkAdapter
{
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
            // The repository may return data up to five seconds old.
            var networkAdapterInformation = _mainNetworkAdapterInformationRepository.GetAndUpdateMainNetworkAdapterInformation();

            // A null from the repository maps to the Empty value, so this method never returns
            // null.
            if (networkAdapterInformation == null)
            {
                return NetworkAdapterTypeInformation.Empty;
            }
            else
            {
                return new NetworkAdapterTypeInformation(networkAdapterInformation.Description, networkAdapterInformation.Type);
            }
        }

        /// <summary>
        /// None without the adapter, Installed while it is not up; an up adapter is reported by
        /// what matched it (its name or its description).
        /// </summary>
        public Task<ValsaliaAdapterState> GetValsaliaAdapterState()
        {
            var adapter = VpnAdapterInformationProvider.GetValsaLiaAdapterInterface();
            if (adapter == null)
            {
                return Task.FromResult(ValsaliaAdapterState.None);
            }

            // Any status other than Up, such as Down or Dormant, counts as merely installed.
            if (adapter.OperationalStatus != OperationalStatus.Up)
            {
                return Task.FromResult(ValsaliaAdapterState.Installed);
            }

            // The name check ignores case, and any up adapter whose name differs from
            // ValsaLiaAdapterName falls to the description state.
            return Task.FromResult(string.Equals(adapter.Name, VpnAdapterInformationProvider.ValsaLiaAdapterName, StringComparison.OrdinalIgnoreCase)
                ? ValsaliaAdapterState.UpAndMatchingValsaliaName
                : ValsaliaAdapterState.UpAndMatchingAdapterDescription);
        }
    }
}
