/*
 * Exposes the main network adapter's description and type to clients as a WCF service. The service
 * attribute makes one instance handle all calls, one at a time. Each call asks the repository to
 * get and update the main adapter information, then copies its Description and Type into a new
 * contract object.
 */
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Models.NetworkAdapter;
using LorbeRel.ServiceProxy.NetworkAdapter;
using LorbeRel.Service.Application;
using System.ServiceModel;
using System.Threading.Tasks;

namespace LorbeRel.Service.NetworkAdapter
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single)]
    public class NetworkAdapterTypeInformationProxy :
        ServiceErrorHandler,
        INetworkAdapterTypeInformationProxy
    {
        private readonly IMainNetworkAdapterInformationRepository _mainNetworkAdapterInformationRepository;

        public NetworkAdapterTypeInformationProxy(
            ICrashReporting crashReporting,
            IMainNetworkAdapterInformationRepository mainNetworkAdapterInformationRepository) : base(crashReporting)
        {
            _mainNetworkAdapterInformationRepository = mainNetworkAdapterInformationRepository;
        }

        public async Task<NetworkAdapterTypeInformation> GetMainNetworkAdapterInformation()
        {
            var mainNetworkAdapterInformation = _mainNetworkAdapterInformationRepository.GetAndUpdateMainNetworkAdapterInformation();
            // A null result from the repository maps to the shared Empty value, so this method
            // never returns null.
            if (mainNetworkAdapterInformation == null)
            {
                return NetworkAdapterTypeInformation.Empty;
            }
            return new NetworkAdapterTypeInformation(mainNetworkAdapterInformation.Description, mainNetworkAdapterInformation.Type);
        }
    }
}
