/*
 * Runs one openvpn session from start to end. It checks the executable and config paths, rejects a
 * config that contains forbidden directives, builds the command line, starts the process and hands
 * the session to the management driver. The process is stopped in a finally, so it is ended
 * whether the management session returns, fails or is cancelled.
 */
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using Liberation.Vpn.OpenVpn.Management.Interfaces;
using Liberation.Vpn.VPN;

namespace Liberation.Vpn.OpenVpn.Management
{
    public sealed class OpenVpnDriver : IOpenVpnDriver
    {
        private readonly IOpenVpnOptionsProvider _optionsProvider;
        private readonly IOpenVpnInputArgsValidator _inputArgsValidator;
        private readonly IOpenVpnConfigSecurityValidator _configSecurityValidator;
        private readonly IOpenVpnProcessHarness _processHarness;
        private readonly IManagementInterfaceDriver _managementInterfaceDriver;

        public OpenVpnDriver(IOpenVpnOptionsProvider optionsProvider, IOpenVpnInputArgsValidator inputArgsValidator,
            IOpenVpnConfigSecurityValidator configSecurityValidator, IOpenVpnProcessHarness processHarness,
            IManagementInterfaceDriver managementInterfaceDriver)
        {
            _optionsProvider = optionsProvider;
            _inputArgsValidator = inputArgsValidator;
            _configSecurityValidator = configSecurityValidator;
            _processHarness = processHarness;
            _managementInterfaceDriver = managementInterfaceDriver;
        }

        public async Task Run(VpnConnection connection, CancellationToken cancellationToken)
        {
            var options = _optionsProvider.Options;
            // For OpenVPN the connection's config is the path of the rendered config file.
            var configPath = connection.VpnConfig;
            _inputArgsValidator.Validate(options.ExecutablePath, configPath);
            // The config is read and checked before the process starts, so a rejected file never
            // reaches openvpn.
            _configSecurityValidator.Validate(await File.ReadAllTextAsync(configPath, cancellationToken));

            // The same port object is written into the arguments and passed to the management
            // driver, which connects to it.
            var port = new ManagementPortGenerator();
            // configPath sits inside double quotes, and the input validator has already rejected
            // any path that contains a double quote.
            var arguments = $"--config \"{configPath}\" --management {options.ManagementHost} {port} --management-query-passwords --service {options.ServiceName} 0";
            if (options.ManagementHold)
            {
                arguments += " --management-hold";
            }

            // The first interface whose description equals the configured one is used; when none
            // matches, --dev-node is left out.
            var adapter = NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(n => n.Description == options.AdapterDescription);
            if (adapter != null)
            {
                arguments += $" --dev-node \"{adapter.Name}\"";
            }

            using var process = _processHarness.Start(options.ExecutablePath, arguments);
            try
            {
                await _managementInterfaceDriver.Run(options.ManagementHost, port, connection.Username, connection.Password, cancellationToken);
            }
            finally
            {
                await _processHarness.Stop(process, options.ServiceName);
            }
        }
    }
}
