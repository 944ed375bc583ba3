/*
 * Assigns static addresses and masks to an adapter through WMI's EnableStatic. The interface index
 * is mapped to its Win32_NetworkAdapter Index, and the Win32_NetworkAdapterConfiguration with that
 * Index receives the call. WMI exceptions are not caught here, and a missing configuration is
 * returned as an error.
 */
using System.Management;
using DraviRel.Telio.Results;

using static DraviRel.Telio.Results.ResultExtensions;

namespace DraviRel.Telio.Utilities
{
    public static class WmiIp
    {
        public static Result<bool> SetIp(int adapterIndex, string[] ipAddress, string[] subnetMask)
        {
            // find index of target adapter
            var adapters = WmiUtil.GetObjectIndexed("Win32_NetworkAdapter", "InterfaceIndex");
            // uint.MaxValue marks "not found"; the loop never breaks, so the last matching adapter
            // wins.
            uint actualAdapterIndex = uint.MaxValue;
            foreach (var (interfaceIndex, mo) in adapters)
                if (interfaceIndex == adapterIndex)
                    actualAdapterIndex = mo.Uint32Key("Index");

            if (actualAdapterIndex == uint.MaxValue)
                return Result<bool>.Error($"Network interface '{adapterIndex}' is not found.", ErrorCode.SettingAdapterIpFailed);

            var nicConfigs = WmiUtil.GetObjectIndexed("Win32_NetworkAdapterConfiguration", "Index");
            foreach (var (index, nicConfig) in nicConfigs)
            {
                if (index != actualAdapterIndex)
                    continue;
                // SetIP, if passed an array of more than one address,
                // will assign 2..n as secondary.

                var result = SetIpOnNetworkConfiguration(nicConfig.ManagementObj, ipAddress, subnetMask);
                // A nonzero ReturnValue is reported as an error with the code included in the
                // message.
                if (result != 0)
                {
                    //https://www.codeproject.com/Articles/37273/Setting-TCP-IP-Network-Parameters-via-WMI
                    return Result<bool>.Error(
                        $"Error setting IP '{ipAddress}', subnetMask '{subnetMask}' in adapter '{adapterIndex}'. Error code: {result}",
                        ErrorCode.SettingAdapterIpFailed);
                }
                return true.OkResult();
            }
            // Reached only when an adapter matched but no configuration has its Index.
            return Result<bool>.Error(
                $"Network interface index'{actualAdapterIndex}' is not found while applying IP",
                ErrorCode.SettingAdapterIpFailed);
        }

        private static uint SetIpOnNetworkConfiguration(ManagementBaseObject mbo, string[] ipAddress, string[] subnetMask)
        {
            ManagementObject manObject = (ManagementObject)mbo;
            // Obtain in-parameters for the method
            ManagementBaseObject setIP = manObject.GetMethodParameters("EnableStatic");

            // Add the input parameters.
              // 'EnableStatic [in] string IPAddress[], [in] string SubnetMask[]'

            setIP["IPAddress"] = ipAddress;
            setIP["SubnetMask"] = subnetMask;

            // Execute the method and obtain the return values.
            ManagementBaseObject outParams = manObject.InvokeMethod("EnableStatic", setIP, null);

            // ReturnValue is read as uint; 0 means success and is what SetIp tests for.
            WmiObjWrapper w = new WmiObjWrapper(outParams);
            return w.Uint32Key("ReturnValue");
        }

    }
}
