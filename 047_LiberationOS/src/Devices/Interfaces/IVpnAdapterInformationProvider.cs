using System.Net.NetworkInformation;

namespace Liberation.OS.Devices.Interfaces
{
    public interface IVpnAdapterInformationProvider
    {
        /// <summary>
        /// Finds the ValsaLia tunnel adapter; false with a null adapter when there is none.
        /// </summary>
        bool TryGetValsaLiaAdapterInterface(out NetworkInterface? valsaLiaAdapterInterface);

        /// <summary>
        /// The adapter's IPv4 settings; null when it has no IPv4 stack.
        /// </summary>
        IPv4AdapterProperties? GetAdapterIPv4Properties(NetworkInterface networkInterface);
    }
}
