using System.Net.NetworkInformation;

namespace Liberation.OS.Devices
{
    /// <summary>
    /// The adapters that can carry traffic to the internet, the lowest metric first.
    /// </summary>
    public class MainAdapterInformation
    {
        public MainAdapterInformation(NetworkInterface[] filteredInterfaces)
        {
            FilteredInterfaces = filteredInterfaces;
        }

        public NetworkInterface[] FilteredInterfaces { get; }
    }
}
