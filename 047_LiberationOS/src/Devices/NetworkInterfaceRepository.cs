using System.Net.NetworkInformation;
using Liberation.OS.Devices.Interfaces;

namespace Liberation.OS.Devices
{
    /// <summary>
    /// Reads the adapters when made and again on each update; readers get the array of the last read.
    /// </summary>
    public class NetworkInterfaceRepository : INetworkInterfaceRepository
    {
        private readonly INetworkInterfaceProvider _networkInterfaceProvider;
        private volatile NetworkInterface[] _networkInterfaces;

        public NetworkInterfaceRepository(INetworkInterfaceProvider networkInterfaceProvider)
        {
            _networkInterfaceProvider = networkInterfaceProvider;
            _networkInterfaces = networkInterfaceProvider.GetNetworkInterfaces();
        }

        public NetworkInterface[] NetworkInterfaces => _networkInterfaces;

        public void UpdateCurrentNetworkInterfaces()
        {
            _networkInterfaces = _networkInterfaceProvider.GetNetworkInterfaces();
        }
    }
}
