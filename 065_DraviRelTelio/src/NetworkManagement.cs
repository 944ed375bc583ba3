/*
 * Changes Windows IP, DNS and route settings by building netsh and route command lines and running
 * them through the injected ICommandRunner. Each string spliced into a command line is checked
 * first, by IsSafeArgument or, for the interface name, by a quote test, and a rejected value
 * returns an error in place of that command. The IP and DNS setters try netsh first and fall back
 * to WMI (and, for DNS, the registry), collecting one ErrorMessage per failed method. The route
 * methods return the single command result, and the batch route methods stop at the first failure.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DraviRel.Telio.Entities.Commands;

using DraviRel.Telio.Results;
using DraviRel.Telio.Common;
using DraviRel.Telio.Utilities;
using Microsoft.Win32;

namespace DraviRel.Telio
{
    public class NetworkManagement : INetworkManagement
    {
        private readonly ICommandRunner _commandRunner;

        public NetworkManagement(ICommandRunner commandRunner)
        {
            _commandRunner = commandRunner;
        }

        /// <summary>
        /// The returned array is empty when netsh succeeded, holds one entry (the netsh error) when
        /// netsh failed but WMI succeeded, and holds two when both failed, so a non-empty array
        /// alone does not mean the IP is unset.
        /// </summary>
        public async Task<ErrorMessage[]> SetIpWithFallback(int deviceNameIndex, string ipAddress, string subnetMask)
        {
            if (!IsSafeArgument(ipAddress, subnetMask))
            {
                return new[] { new ErrorMessage("Invalid IP address.", ErrorCode.CommandExecutionError) };
            }

            var arguments = $"interface ip set address name=\"{deviceNameIndex}\" source=static address={ipAddress} mask={subnetMask}";

            var runCommandResult = await _commandRunner.RunCommand("netsh", arguments);

            if (runCommandResult.IsSuccess)
            {
                return new ErrorMessage[0];
            }

            var errors = new List<ErrorMessage> { runCommandResult.ErrorMessage };

            // Reached only after netsh failed; WMI gets the address and mask as one-element
            // arrays.
            var wmiIpResult = WmiIp.SetIp(deviceNameIndex, new[] { ipAddress }, new[] { subnetMask });
            if (wmiIpResult.IsSuccess)
            {
                return errors.ToArray();
            }

            errors.Add(wmiIpResult.ErrorMessage);
            return errors.ToArray();
        }

        /// <summary>
        /// The array length tells which method worked: empty for netsh, one error when WMI took
        /// over, two when the registry did, three when all failed.
        /// </summary>
        public async Task<ErrorMessage[]> SetDnsWithFallbacks(int deviceIndex, params string[] dnsAddresses)
        {
            // Surrounding whitespace is trimmed because SetDns rejects any whitespace through
            // IsSafeArgument; inner spaces still fail it.
            dnsAddresses = dnsAddresses.Select((dnsIp) => dnsIp.Trim()).ToArray();

            var setDnsResult = await SetDns(deviceIndex, dnsAddresses);
            if (setDnsResult.ErrorCode is ErrorCode.None)
            {
                return new ErrorMessage[0];
            }

            var errorList = new List<ErrorMessage> { setDnsResult };

            var setDnsViaWmiResult = await WmiDns.Setup(deviceIndex, dnsAddresses);
            if (setDnsViaWmiResult.IsSuccess)
            {
                return errorList.ToArray();
            }

            errorList.Add(setDnsViaWmiResult.ErrorMessage);

            var setDnsViaRegistryResult = await WmiDns.SetDnsUsingRegistries(deviceIndex, dnsAddresses);
            if (setDnsViaRegistryResult.IsSuccess)
            {
                return errorList.ToArray();
            }

            errorList.Add(setDnsViaRegistryResult.ErrorMessage);

            return errorList.ToArray();
        }

        public async Task<Result<CommandRunnerResult>> SetRoute(string sourceIps, string gatewayIp, string netMask)
        {
            if (!IsSafeArgument(sourceIps, gatewayIp, netMask))
            {
                return InvalidArgumentResult();
            }

            string arguments = $"ADD {sourceIps} MASK {netMask} {gatewayIp}";
            return await _commandRunner.RunCommand("route", arguments);
        }

        public async Task<Result<CommandRunnerResult>> SetRoute(string sourceIps, string gatewayIp, string netMask, string interfaceIndex)
        {
            if (!IsSafeArgument(sourceIps, gatewayIp, netMask, interfaceIndex))
            {
                return InvalidArgumentResult();
            }

            string arguments = $"ADD {sourceIps} MASK {netMask} {gatewayIp} if {interfaceIndex}";
            return await _commandRunner.RunCommand("route", arguments);
        }

        public async Task<Result<CommandRunnerResult>> SetClientsRoutes(string[] clientIps, string gatewayIp, string netMask)
        {
            // Routes are added in array order and the first failure is returned at once, leaving
            // routes already added in place; an empty array succeeds with
            // CommandRunnerResult.Empty.
            foreach (var clientIp in clientIps)
            {
                var result = await SetRoute(clientIp, gatewayIp, netMask);
                if (!result.IsSuccess)
                {
                    return result;
                }
            }

            return CommandRunnerResult.Empty.OkResult();
        }

        public async Task<Result<CommandRunnerResult>> ClearRoute(string destinationIp, string gatewayIp, string netMask)
        {
            if (!IsSafeArgument(destinationIp, gatewayIp, netMask))
            {
                return InvalidArgumentResult();
            }

            // Mirrors SetRoute's argument order with DELETE in place of ADD, so the same three
            // values name the route it added.
            string arguments = $"DELETE {destinationIp} MASK {netMask} {gatewayIp}";
            return await _commandRunner.RunCommand("route", arguments);
        }

        public async Task<Result<CommandRunnerResult>> ClearRoute(string destinationIp, string gatewayIp, string netMask, string interfaceIndex)
        {
            if (!IsSafeArgument(destinationIp, gatewayIp, netMask, interfaceIndex))
            {
                return InvalidArgumentResult();
            }

            string arguments = $"DELETE {destinationIp} MASK {netMask} {gatewayIp} if {interfaceIndex}";
            return await _commandRunner.RunCommand("route", arguments);
        }

        public async Task<Result<CommandRunnerResult>> ClearRoute(string destinationIp)
        {
            if (!IsSafeArgument(destinationIp))
            {
                return InvalidArgumentResult();
            }

            string arguments = $"DELETE {destinationIp}";
            // Unlike the other overloads, no mask or gateway narrows the deletion.
            return await _commandRunner.RunCommand("route", arguments);
        }

        /// <summary>
        /// netsh names the route by prefix, so the mask is turned into its bit count
        /// (255.255.255.0 gives /24). The interface name is quoted and may hold spaces.
        /// </summary>
        public async Task<Result<CommandRunnerResult>> DeleteRoutesFromInterface(string destinationIp, string netMask, string interfaceName)
        {
            // The mask must also parse as an address, and the interface name, which skips
            // IsSafeArgument, must be non-empty and free of double quotes so it cannot close its
            // own quoting.
            if (!IsSafeArgument(destinationIp, netMask) || !System.Net.IPAddress.TryParse(netMask, out var mask)
                || string.IsNullOrEmpty(interfaceName) || interfaceName.Contains('"'))
            {
                return InvalidArgumentResult();
            }

            var prefixLength = mask.GetAddressBytes().Sum(b => System.Numerics.BitOperations.PopCount(b));
            string arguments = $"interface ipv4 delete route {destinationIp}/{prefixLength} \"{interfaceName}\"";
            return await _commandRunner.RunCommand("netsh", arguments);
        }

        public async Task<Result<CommandRunnerResult>> ClearClientsRoutes(string[] clientIps, string gatewayIp, string netMask)
        {
            // Same stop-at-first-failure rule as SetClientsRoutes; earlier clients have already
            // lost their routes when a failure is returned.
            foreach (var clientIp in clientIps)
            {
                var result = await ClearRoute(clientIp, gatewayIp, netMask);
                if (!result.IsSuccess)
                {
                    return result;
                }
            }

            return CommandRunnerResult.Empty.OkResult();
        }

        /// <summary>
        /// Only delegates to the netsh variant; SetDns also calls it to empty the list before
        /// adding servers.
        /// </summary>
        public async Task<Result<CommandRunnerResult>> ClearDns(int deviceId)
        {
            return await ClearDnsNetsh(deviceId);
        }

        private async Task<ErrorMessage> SetDns(int deviceId, params string[] dnsAddresses)
        {
            // Every server is cleared before any is added, so a failure partway leaves the
            // interface with only the servers added so far, and the caller then falls back to WMI.
            var clearResult = await ClearDns(deviceId);

            if (!clearResult.IsSuccess)
            {
                return new ErrorMessage("Fail to delete DNS IPs.", ErrorCode.CommandExecutionError);
            }

            foreach (var dnsAddress in dnsAddresses)
            {
                // Checked per address after the clear has already run, so an invalid entry also
                // leaves the list partly filled.
                if (!IsSafeArgument(dnsAddress))
                {
                    return new ErrorMessage("Fail to add DNS IP.", ErrorCode.CommandExecutionError);
                }

                string dnsArguments = $"interface ipv4 add dnsservers {deviceId} {dnsAddress} validate=no";
                var result = await _commandRunner.RunCommand("netsh", dnsArguments);

                if (!result.IsSuccess)
                {
                    return new ErrorMessage("Fail to add DNS IP.", ErrorCode.CommandExecutionError);
                }
            }

            return ErrorMessage.Empty;
        }

        private async Task<Result<CommandRunnerResult>> ClearDnsNetsh(int deviceId)
        {
            string dnsArguments = $"interface ip delete dnsservers {deviceId} all";
            return await _commandRunner.RunCommand("netsh", dnsArguments);
        }

        private static bool IsSafeArgument(params string[] values)
        {
            // A value passes only if it is non-empty and free of whitespace and double quotes,
            // since it is spliced into a space-separated command line where such characters would
            // split or requote it; null fails, and every value must pass.
            return values.All(value => !string.IsNullOrEmpty(value)
                                       && !value.Any(c => char.IsWhiteSpace(c) || c == '"'));
        }

        private static Result<CommandRunnerResult> InvalidArgumentResult()
        {
            // Uses CommandExecutionError like a failed command, so callers can tell a rejected
            // argument only by the message.
            return Result<CommandRunnerResult>.ErrorObject("Invalid command argument.", ErrorCode.CommandExecutionError);
        }
    }
}
