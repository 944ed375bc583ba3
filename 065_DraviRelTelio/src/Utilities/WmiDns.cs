/*
 * Reads and changes Windows network adapter settings through WMI and the registry. An adapter is
 * addressed by interface index, which is mapped to the Index of its Win32_NetworkAdapter and then
 * matched to the Win32_NetworkAdapterConfiguration with the same Index, where
 * SetDNSServerSearchOrder is invoked. A second path writes the NameServer value under the
 * adapter's GUID key in the Tcpip interface registry. Most failures come back as Result errors or
 * fallback values; exceptions from GetNetworkLuid and SetDnsViaRegistry are caught by
 * SetDnsUsingRegistries.
 */
using System;
using System.Linq;
using System.Management;
using System.Threading.Tasks;
using Microsoft.Win32;
using DraviRel.Telio.Results;

using static DraviRel.Telio.Results.ResultExtensions;

namespace DraviRel.Telio.Utilities
{
    public static class WmiDns
    {
        /// <summary>
        /// Returns one JSON string per Win32_NetworkAdapter in query order; any WMI failure is
        /// printed to the console and yields an empty array.
        /// </summary>
        public static string[] InstalledAdapters()
        {
            try
            {
                return WmiUtil.GetObjectsMapped(
                    instanceType: "Win32_NetworkAdapter",
                    mapper: wmiObj =>
                    {
                        static string WmiObjToJson(WmiObjWrapper w) => BriefWmiDeviceDescription.Build(w).ToJson();
                        return WmiObjToJson(wmiObj);
                    });
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return Array.Empty<string>();
            }
        }
        /// <param name="adapterIndex">InterfaceIndex in Win_NetworkAdapter instances; Index of Win32_NetworkAdapterConfiguration instance</param>
        /// <param name="dnsServers"></param>
        public static async Task<Result<bool>> Setup(int adapterIndex, params string[] dnsServers)
        {
            try
            {

                // find index of target adapter
                var adapters = WmiUtil.GetObjectIndexed("Win32_NetworkAdapter", "InterfaceIndex");
                // uint.MaxValue marks "not found"; the loop never breaks, so if several adapters
                // shared an interface index the last one would win.
                uint actualAdapterIndex = uint.MaxValue;
                foreach (var (interfaceIndex, mo) in adapters)
                {
                    if (interfaceIndex == adapterIndex)
                    {
                        actualAdapterIndex = mo.Uint32Key("Index");
                    }
                }

                if (actualAdapterIndex == uint.MaxValue)
                {
                    return Result<bool>.Error(
                        $"Network interface '{adapterIndex}' is not found.",
                        ErrorCode.SettingAdapterIpFailed);
                }

                // Configurations are keyed by Index, the same value read from the adapter above;
                // for example, interface index 12 might map to Index 7, and then the configuration
                // with Index 7 receives the DNS list.
                var nicConfigs = WmiUtil.GetObjectIndexed("Win32_NetworkAdapterConfiguration", "Index");
                foreach (var (index, nicConfig) in nicConfigs)
                {
                    if (index == actualAdapterIndex)
                    {
                        // DNSDomainSuffixSearchOrder, DNSDomain etc.
                        var returnValue = SetDnsOnNetworkConfiguration(nicConfig.ManagementObj, dnsServers);
                        // A nonzero ReturnValue from the WMI method is a failure code and becomes
                        // an error result.
                        if (returnValue != 0)
                        {
                            // https://www.codeproject.com/Articles/37273/Setting-TCP-IP-Network-Parameters-via-WMI
                            return Result<bool>.Error(
                                $"Error setting '{adapterIndex}' on DNS values: '{String.Join(",", dnsServers)}'.",
                                ErrorCode.SettingAdapterIpFailed);
                        }
                        return true.OkResult();
                    }
                }
                // Reached when no configuration has the found Index; the call still reports
                // success and no DNS is changed.
                return true.OkResult();

            }
            catch (Exception e)
            {
                // Any WMI exception becomes an error result carrying its message.
                return Result<bool>.Error(e.Message, ErrorCode.SettingAdapterIpFailed);
            }


        }

        /// <summary>
        /// The cast requires a live ManagementObject such as a query result; the whole array is
        /// sent as the adapter's DNS server order, first entry first.
        /// </summary>
        public static uint SetDnsOnNetworkConfiguration(ManagementBaseObject mbo, string[] dns)
        {
            ManagementObject manObject = (ManagementObject)mbo;
            // Obtain in-parameters for the method
            ManagementBaseObject setDNS = manObject.GetMethodParameters("SetDNSServerSearchOrder");

            // Add the input parameters.
            // 'SetDNSServerSearchOrder [in] string DNSServerSearchOrder[],'

            setDNS["DNSServerSearchOrder"] = dns;

            // Execute the method and obtain the return values.
            ManagementBaseObject outParams = manObject.InvokeMethod("SetDNSServerSearchOrder", setDNS, null);

            // ReturnValue 0 means success; any other value is passed back unchanged for the caller
            // to test.
            WmiObjWrapper w = new WmiObjWrapper(outParams);
            return w.Uint32Key("ReturnValue");
        }

        /// <summary>
        /// Returns the adapter's GUID property in lower case, or an empty string when no adapter
        /// has this interface index. It contains no await, so it completes synchronously.
        /// </summary>
        public static async Task<string> GetNetworkLuid(int adapterIndex)
        {
            // first find adapter from adapter index
            var indexedObjects = WmiUtil.GetObjectIndexed("Win32_NetworkAdapter", "InterfaceIndex");
            var allObjects = WmiUtil.GetObjects("Win32_NetworkAdapter");

            // 1- find interface index in interface index 
            foreach (var (ifIndex, adapter) in indexedObjects)
            {
                if (ifIndex != adapterIndex)
                {
                    continue;
                }

                var networkLuid = adapter.StringKey("GUID");
                return networkLuid.ToLowerInvariant();
            }

            return "";
        }

        public static async Task<Result<bool>> SetDnsUsingRegistries(int adapter, params string[] dnsAddresses)
        {
            try
            {
                var networkId = await GetNetworkLuid(adapter);
                // The GUID returned above becomes the final segment of the registry key path.
                await SetDnsViaRegistry(networkId, dnsAddresses);
                return true.OkResult();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                var dns = String.Join(",", dnsAddresses);
                return Result<bool>.Error(
                    $"Cannot set DNS via registries. Adapter: '{adapter}'. DNS: `{dns}`.",
                    ErrorCode.SetAdapterDnsFailed);
            }
        }

        public static async Task SetDnsViaRegistry(string networkLuid, params string[] dns)
        {
            var csvValue = String.Join(",", dns);

            // Registry.SetValue creates the key if it does not exist.
            Registry.SetValue(
                $@"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Services\Tcpip\Parameters\Interfaces\{networkLuid}",
                "NameServer", csvValue);
        }

        /// <summary>
        /// Returns the NetConnectionID of the adapter with this interface index. Any WMI failure or
        /// a missing match returns fallbackName, while a match without a NetConnectionID returns
        /// null.
        /// </summary>
        public static string InterfaceIndexToName(uint index, string fallbackName)
        {
            try
            {
                var adapters = WmiUtil.GetObjects("Win32_NetworkAdapter");
                foreach (var adapter in adapters)
                {
                    var obtainedIndex = adapter.Uint32Key("InterfaceIndex");
                    if (obtainedIndex != index)
                    {
                        continue;
                    }

                    return adapter.StringKey("NetConnectionID");
                }
            }
            catch (Exception)
            {
                return fallbackName;
            }

            return fallbackName;
        }
    }
}
