using System.Net.NetworkInformation;

namespace Liberation.OS.Devices.Interfaces
{
    /// <summary>
    /// The adapters as last read; UpdateCurrentNetworkInterfaces reads them again.
    /// </summary>
    public interface INetworkInterfaceRepository
    {
        NetworkInterface[] NetworkInterfaces { get; }

        void UpdateCurrentNetworkInterfaces();
    }
}
