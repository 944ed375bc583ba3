/*
 * Reads local network adapters and turns the chosen one into a NetworkAdapterInformation holding
 * its name, description, IPv4 address, mask and network, IPv6 address, type, status and Id parsed
 * as a Guid. The main-adapter path takes the provider's filtered candidates and, when several
 * remain, picks the lowest-metric one and reports that case. The VPN paths ask
 * VpnAdapterInformationProvider for a specific adapter. Every public method catches exceptions,
 * logs them and returns null, so callers get null both when no adapter exists and when reading
 * fails.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using Liberation.OS.Devices;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Models.NetworkAdapter;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;

namespace LorbeRel.Service.NetworkAdapter
{
    public class NetworkAdapterInformationService : INetworkAdapterInformationService
    {
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();
        private readonly ICrashReporting _crashReporting;
        private readonly IMainAdapterInformationProvider _adapterInformationProvider;

        public NetworkAdapterInformationService(
            ICrashReporting crashReporting, IMainAdapterInformationProvider adapterInformationProvider)
        {
            _crashReporting = crashReporting;
            _adapterInformationProvider = adapterInformationProvider;
        }

        public NetworkAdapterInformation GetMainNetworkAdapterInformation()
        {
            try
            {
                // The full interface list is used only as context in the diagnostic report raised
                // when several candidates remain.
                NetworkInterface[] allNetworkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
                NetworkInterface[] filteredNetworkInterfaces = _adapterInformationProvider.GetMainNetworkInterface().FilteredInterfaces;
                NetworkInterface networkInterface = SelectBestNetworkInterface(filteredNetworkInterfaces, allNetworkInterfaces);
                // No candidate yields null rather than an empty information object.
                return networkInterface == null ? null : GetNetworkAdapterInformation(networkInterface);
            }
            catch (Exception e)
            {
                // The exception is reported and then logged, and null is returned so the caller
                // never sees it.
                _crashReporting.SendException(e);
                _log.Error($"Failed to get main adapter information: {e}");
                return null;
            }
        }

        public NetworkAdapterInformation GetValsaliaNetworkAdapterInformation()
        {
            try
            {
                NetworkInterface networkInterface = VpnAdapterInformationProvider.GetValsaLiaAdapterInterface();
                return networkInterface == null ? null : GetNetworkAdapterInformation(networkInterface);
            }
            catch (Exception e)
            {
                _crashReporting.SendException(e);
                _log.Error($"Failed to get valsalia adapter information: {e}");
                return null;
            }
        }

        public NetworkAdapterInformation GetLorbeRelTapNetworkAdapterInformation()
        {
            try
            {
                NetworkInterface networkInterface = VpnAdapterInformationProvider.GetLorbeRelTapAdapterInterface();
                return networkInterface == null ? null : GetNetworkAdapterInformation(networkInterface);
            }
            catch (Exception e)
            {
                // Unlike the main and Valsalia paths, failures here and in the combined VPN lookup
                // are only logged, not sent to crash reporting.
                _log.Error($"Failed to get tap adapter information: {e}");
                return null;
            }
        }

        public NetworkAdapterInformation GetVpnNetworkAdapterInformation()
        {
            try
            {
                // The Valsalia adapter is preferred, and the tap adapter is queried only when the
                // first lookup returns null.
                NetworkInterface networkInterface =
                    VpnAdapterInformationProvider.GetValsaLiaAdapterInterface()
                    ?? VpnAdapterInformationProvider.GetLorbeRelTapAdapterInterface();

                return networkInterface == null ? null : GetNetworkAdapterInformation(networkInterface);
            }
            catch (Exception e)
            {
                _log.Error($"Failed to get vpn adapter information: {e}");
                return null;
            }
        }

        private NetworkInterface SelectBestNetworkInterface(
            NetworkInterface[] filteredNetworkInterfaces, NetworkInterface[] allNetworkInterfaces)
        {
            // An empty array gives null through FirstOrDefault, and a single candidate is returned
            // with no report.
            if (filteredNetworkInterfaces.Length <= 1)
            {
                return filteredNetworkInterfaces.FirstOrDefault();
            }

            NetworkInterface selectedInterface =
                _adapterInformationProvider.GetLowestMetricNetworkInterface(filteredNetworkInterfaces);

            // The exception is never thrown; it only carries the candidate list, the full list and
            // the pick to crash reporting, and the chosen interface is still returned.
            WrongAdapterInfoException exception = new WrongAdapterInfoException(
                "Multiple adapters found", filteredNetworkInterfaces, allNetworkInterfaces, selectedInterface);
            _crashReporting.SendException(exception);

            return selectedInterface;
        }

        private NetworkAdapterInformation GetNetworkAdapterInformation(NetworkInterface networkInterface)
        {
            IPAddress ipv4Address = null;
            IPAddress ipv4Mask = null;
            IPAddress ipv6Address = null;

            // When an adapter has several addresses of one family, the last one listed wins, and
            // an IPv4 address always keeps the mask from its own entry.
            foreach (UnicastIPAddressInformation ip in networkInterface.GetIPProperties().UnicastAddresses)
            {
                IPAddress address = ip.Address;
                // Classification goes through the address's string form; any result other than
                // IPv4 or IPv6 leaves every value unchanged.
                UriHostNameType type = Uri.CheckHostName(address.ToString());
                switch (type)
                {
                    case UriHostNameType.IPv4:
                        ipv4Address = address;
                        ipv4Mask = ip.IPv4Mask;
                        break;
                    case UriHostNameType.IPv6:
                        ipv6Address = address;
                        break;
                }
            }

            // An Id that does not parse as a Guid is stored as Guid.Empty instead of failing.
            return new NetworkAdapterInformation(
                networkInterface.Name, networkInterface.Description, ipv4Address, ipv4Mask,
                NetworkOf(ipv4Address, ipv4Mask), networkInterface.NetworkInterfaceType,
                networkInterface.OperationalStatus, Guid.TryParse(networkInterface.Id, out var guid) ? guid : Guid.Empty)
            {
                Ipv6Address = ipv6Address
            };
        }

        /// <summary>
        /// The IPv4 network the address is in (address AND mask); null without both.
        /// </summary>
        private static IPAddress NetworkOf(IPAddress address, IPAddress mask)
        {
            if (address == null || mask == null)
            {
                return null;
            }

            var addressBytes = address.GetAddressBytes();
            var maskBytes = mask.GetAddressBytes();
            var networkBytes = new byte[addressBytes.Length];
            for (var i = 0; i < addressBytes.Length; i++)
            {
                networkBytes[i] = (byte)(addressBytes[i] & maskBytes[i]);
            }

            return new IPAddress(networkBytes);
        }
    }
}
