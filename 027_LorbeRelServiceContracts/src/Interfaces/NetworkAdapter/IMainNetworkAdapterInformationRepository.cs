/*
 * Supplies the main network adapter's information through a single call that both gets and updates
 * it.
 */
using LorbeRel.Core.Models.NetworkAdapter;

namespace LorbeRel.Service.Contracts.Interfaces.NetworkAdapter
{
    public interface IMainNetworkAdapterInformationRepository
    {
        NetworkAdapterInformation GetAndUpdateMainNetworkAdapterInformation();
    }
}
