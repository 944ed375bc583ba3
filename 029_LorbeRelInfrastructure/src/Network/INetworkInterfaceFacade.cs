/*
 * Contract for looking up network interfaces, either by index or all at once.
 */
using System.Net.NetworkInformation;

namespace LorbeRel.Infrastructure.Network;

public interface INetworkInterfaceFacade
{
    NetworkInterface GetNetworkInterface(int index);

    NetworkInterface[] GetAllNetworkInterfaces();
}
