using System.Net.NetworkInformation;

namespace Liberation.OS.Devices.Interfaces
{
    public interface INetworkInterfaceProvider
    {
        /// <summary>
        /// A fresh read of every adapter on each call.
        /// </summary>
        NetworkInterface[] GetNetworkInterfaces();
    }
}
