/*
 * Builds a NetworkAdapterInformation snapshot from a NetworkInterface: its name, description,
 * type, status and Id as a Guid, plus an IPv4 address, that address's mask and the network address
 * derived from them. The public method scans the unicast addresses and passes each IPv4 address
 * and its mask to the private Network helper, which ANDs them byte by byte.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using LorbeRel.Core.Interfaces.Network;
using LorbeRel.Core.Models.NetworkAdapter;

namespace LorbeRel.Infrastructure.Network
{
    public class NetworkAdapterInformationGetter : INetworkAdapterInformationGetter
    {
        /// <summary>
        /// Sets the network interface configurations to its properties
        /// </summary>
        /// <param name="networkInterface">Network interface</param>
        /// <returns>Adapter with network interface info applied</returns>
        public NetworkAdapterInformation GetNetworkAdapterInformation(NetworkInterface networkInterface)
        {
            // All three stay null when the interface has no IPv4 unicast address, and are then
            // passed on as null.
            IPAddress ip = null;
            IPAddress mask = null;
            IPAddress networkIp = null;

            foreach (UnicastIPAddressInformation ipInfo in networkInterface.GetIPProperties().UnicastAddresses)
            {
                var address = ipInfo.Address;
                if (Uri.CheckHostName(address.ToString()) != UriHostNameType.IPv4)
                {
                    continue;
                }

                // Each IPv4 match overwrites the previous one, so with several IPv4 addresses the
                // last one listed wins.
                ip = address;
                mask = ipInfo.IPv4Mask;
                networkIp = Network(ip, mask);
            }

            // new Guid throws a FormatException if the interface Id is not in a GUID format.
            return new NetworkAdapterInformation(networkInterface.Name,
                                                      networkInterface.Description,
                                                      ip,
                                                      mask,
                                                      networkIp,
                                                      networkInterface.NetworkInterfaceType,
                                                      networkInterface.OperationalStatus,
                                                      new Guid(networkInterface.Id));
        }

        /// <summary>
        /// Calculates network IP from a IP and a mask
        /// </summary>
        /// <param name="ipAddress">IP address</param>
        /// <param name="mask">IP address mask</param>
        /// <returns>Network IP</returns>
        private static IPAddress Network(IPAddress ipAddress, IPAddress mask)
        {
            byte[] address = ipAddress.GetAddressBytes();
            byte[] netmask = mask.GetAddressBytes();

            byte[] network = new byte[address.Length];
            for (int i = 0; i < address.Length; i++)
            {
                network[i] = (byte)(address[i] & netmask[i]);
            }

            return new IPAddress(network);
        }
    }
}
