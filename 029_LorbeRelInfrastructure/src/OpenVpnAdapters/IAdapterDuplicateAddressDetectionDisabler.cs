/*
 * Declares turning off duplicate address detection for the adapter with the given interface id.
 */
namespace LorbeRel.Infrastructure.OpenVpnAdapters
{
    public interface IAdapterDuplicateAddressDetectionDisabler
    {
        void Disable(string interfaceId);
    }
}
