using System.Net.NetworkInformation;
using Liberation.OS.Devices.Interfaces;

namespace Liberation.OS.Devices
{
    public class NetworkInterfaceProvider : INetworkInterfaceProvider
    {
        public NetworkInterface[] GetNetworkInterfaces() => NetworkInterface.GetAllNetworkInterfaces();
    }
}
