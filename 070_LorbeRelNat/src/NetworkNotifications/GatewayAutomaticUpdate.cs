/*
 * Finds local network interfaces and reports, for the first match, its description, its first IPv4
 * address and a numeric index. UpdateGatewayFromInterface keeps interfaces that are Up and pass
 * IsInterfacePhysical. GetValsaLiaInterface keeps those accepted by IsInterfaceValsaLia. Both read
 * the address through GetFirstIpAddress and the index through GetNetworkInterfaceByFilter. Both
 * return null when nothing matches.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace LorbeRel.Nat.NetworkNotifications
{
    internal static class GatewayAutomaticUpdate
    {
        /// <summary>
        /// Any exception during enumeration becomes an empty array, so both lookup methods return
        /// null instead of throwing.
        /// </summary>
        private static NetworkInterface[] GetAllNetworkInterfacesWrapped()
        {
            try
            {
                return NetworkInterface.GetAllNetworkInterfaces();
            }
            catch
            {
                return Array.Empty<NetworkInterface>();
            }
        }

        /// <summary>
        /// Reads a non-public instance field named "index" by reflection. It returns 0 when the
        /// interface is null, the field is absent, or its value is not a uint, so 0 means "no index
        /// found".
        /// </summary>
        public static uint GetNetworkInterfaceByFilter(NetworkInterface networkInterface)
        {
            if (networkInterface == null)
            {
                return 0;
            }
            var indexField = networkInterface.GetType().GetField("index", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            if (indexField == null)
            {
                return 0;
            }

            var indexValue = indexField.GetValue(networkInterface);
            if (indexValue is uint index)
            {
                return index;
            }

            return 0;
        }

        //gets the first physical interface matching the criteria
        public static (string InterfaceName, IPAddress GatewayAddress, uint GetNetworkInterfaceByFilter)? UpdateGatewayFromInterface()
        {
            // The cast to a nullable tuple matters: with no matching interface, FirstOrDefault
            // yields null rather than a tuple of default values. The second element is the
            // interface's own first IPv4 address, not an entry from GatewayAddresses.
            return GetAllNetworkInterfacesWrapped()
                .Where(netInterface => netInterface.OperationalStatus == OperationalStatus.Up)
                .Where(networkInterface =>
                {
                    return IsInterfacePhysical(networkInterface);
                }).ToArray()
                .Select(networkInterface =>
                {
                    var ipAddressInformation = GetFirstIpAddress(networkInterface.GetIPProperties());
                    var index = GetNetworkInterfaceByFilter(networkInterface);
                    return ((string, IPAddress, uint)?)(networkInterface.Description, ipAddressInformation, index);
                })
                .ToArray()
                .FirstOrDefault();
        }

        /// <summary>
        /// Unlike UpdateGatewayFromInterface, this checks neither OperationalStatus nor the
        /// presence of a gateway.
        /// </summary>
        public static (string InterfaceName, IPAddress GatewayAddress, uint GetNetworkInterfaceByFilter)? GetValsaLiaInterface()
        {
            return GetAllNetworkInterfacesWrapped()
                .Where(networkInterface => IsInterfaceValsaLia(networkInterface)).ToArray()
                .Select(networkInterface =>
                {
                    var ipAddressInformation = GetFirstIpAddress(networkInterface.GetIPProperties());
                    var index = GetNetworkInterfaceByFilter(networkInterface);
                    return ((string, IPAddress, uint)?)(networkInterface.Description, ipAddressInformation, index);
                })
                .ToArray()
                .FirstOrDefault();
        }

        private static bool IsInterfaceValsaLia(NetworkInterface networkInterface)
        {
            var ipAddress = GetFirstIpAddress(networkInterface.GetIPProperties());
            // An interface with no IPv4 address, or whose first one is in 169.254.x.x, is rejected
            // before any name or description check.
            if (ipAddress == null || ipAddress.IsLinkLocalIp())
            {
                return false;
            }

            // The name prefix match ignores case, while the Description check below is
            // case-sensitive.
            if (networkInterface.Name.StartsWith("ValsaLia", StringComparison.InvariantCultureIgnoreCase))
            {
                return true;
            }

            if (networkInterface.Description.Contains("Tunnel"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks run in order and the first failure returns false. An interface passes only with a
        /// gateway, an IPv4 address, and none of the name, address or description exclusions.
        /// </summary>
        private static bool IsInterfacePhysical(NetworkInterface networkInterface)
        {
            var ipInterface = networkInterface.GetIPProperties();
            var gateway = ipInterface.GatewayAddresses.FirstOrDefault();
            if (gateway == null)
            {
                return false;
            }

            var ipAddress = GetFirstIpAddress(ipInterface);
            if (ipAddress == null)
            {
                return false;
            }

            // This prefix check uses the default culture-sensitive, case-sensitive comparison,
            // unlike the one in IsInterfaceValsaLia.
            if (networkInterface.Name.StartsWith("ValsaLia"))
            {
                return false;
            }

            // Equals compares address values, so an interface whose first IPv4 address equals this
            // fixed address is excluded.
            if (Equals(ipAddress, IPAddress.Parse("10.5.0.2")))
            {
                return false;
            }

            if (networkInterface.Description.Contains("Tunnel"))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the first InterNetwork (IPv4) unicast address in enumeration order, skipping
        /// IPv6 entries. It returns null when there is none.
        /// </summary>
        private static IPAddress GetFirstIpAddress(IPInterfaceProperties ipStatistics)
        {
            foreach (var singleAddress in ipStatistics.UnicastAddresses)
            {
                if (singleAddress.Address.AddressFamily == AddressFamily.InterNetwork)
                {
                    return singleAddress.Address;
                }
            }

            return null;
        }

        private static bool IsLinkLocalIp(this IPAddress ipAddress)
        {
            var bytes = ipAddress.GetAddressBytes();
            return bytes[0] == 169 && bytes[1] == 254;
        }
    }
}
