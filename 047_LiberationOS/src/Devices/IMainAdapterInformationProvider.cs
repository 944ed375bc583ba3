/*
 * Contract for reporting the main network adapter and choosing the lowest-metric interface from a
 * given array.
 */
using System.Net.NetworkInformation;

namespace Liberation.OS.Devices
{
  public interface IMainAdapterInformationProvider
  {
    MainAdapterInformation GetMainNetworkInterface();
    NetworkInterface GetLowestMetricNetworkInterface(NetworkInterface[] interfaces);
  }
}
