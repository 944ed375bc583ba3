/*
 * Contract for adding and removing a route on one adapter; both calls take the same destination,
 * IPv4 address, mask bits and metric.
 */
using System.Net;

namespace Liberation.OS.Routing
{
  public interface IRoutingAdapterManager
  {
    void AddRoute(IPAddress destinationIpAddress, IPAddress ipv4Address, int netMaskBits, uint forwardMetric);
    void RemoveRoute(IPAddress destinationIpAddress, IPAddress ipv4Address, int netMaskBits, uint forwardMetric);
  }
}
