/*
 * Reports whether the given address equals the first IPv4 address of any adapter whose name starts
 * with "ValsaLia" or whose description contains "Tunnel". Adapters are filtered, each is reduced
 * to that one address string, and the strings are then compared exactly.
 */
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace Liberation.Vpn.Telio.Meshnet
{
	internal static class AdapterAvailabilityUtility
	{
		private static bool IsInterfaceValsaLia(NetworkInterface networkInterface)
		{
			// Adapters without any IPv4 address are rejected before the name and description
			// tests.
			if (string.IsNullOrEmpty(GetFirstIpAddressString(networkInterface)))
			{
				return false;
			}

			if (networkInterface.Name.StartsWith("ValsaLia"))
			{
				return true;
			}

			if (networkInterface.Description.Contains("Tunnel"))
			{
				return true;
			}

			return false;
		}

		private static string GetFirstIpAddressString(NetworkInterface networkInterface)
		{
			foreach (var ip in networkInterface.GetIPProperties().UnicastAddresses)
			{
				if (ip.Address.AddressFamily == AddressFamily.InterNetwork)
				{
					// Only the first IPv4 address of an adapter is returned, so any later IPv4
					// address on the same adapter is never compared.
					return ip.Address.ToString();
				}
			}

			return string.Empty;
		}

		public static bool FindAdapterByIpIfExists(string peerIpAddress)
		{
			return NetworkInterface.GetAllNetworkInterfaces()
				.Where(IsInterfaceValsaLia)
				.Select(GetFirstIpAddressString)
				.Any(ipAddress => ipAddress == peerIpAddress);
		}
	}
}
