using BrareVan.LorbeRel.NetworkConfiguration.Results;

namespace BrareVan.LorbeRel.NetworkConfiguration.InterfaceManagement
{
    public interface IInterfaceManager
    {
        /// <summary>
        /// Turns off IPv4 duplicate address detection on the interface with the given index.
        /// </summary>
        ErrorMessage DisableDuplicateAddressDetection(uint interfaceIndex);
    }
}
