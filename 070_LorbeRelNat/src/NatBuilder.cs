/*
 * Builds and starts the NAT. Start creates a NatConfiguration, keeps its gateway current as
 * network addresses change, opens the forward-layer driver at once, and leaves the local network
 * layer to LocalNetworkDriverManager, which opens it only while clients are connected.
 * EnableAdapterRouting and DisableAdapterRouting switch IPv4 forwarding on a Windows adapter
 * through netsh, then read the state back from netsh's verbose interface listing. Options holds
 * the RoutingOptions handed to each configuration built here and serves for logging.
 */
using System;
using System.Linq;
using System.Net;
using LorbeRel.WinDivert.Utils;
using LorbeRel.Nat.Controllers;
using LorbeRel.Nat.Entities;
using LorbeRel.Nat.Exceptions;
using LorbeRel.Nat.Interfaces;
using LorbeRel.Nat.Mapping;
using LorbeRel.Nat.NetworkNotifications;
using LorbeRel.Nat.Utilities;

namespace LorbeRel.Nat
{
    public class NatBuilder : INatBuilder
    {
        /// <summary>
        /// One events object is passed into each configuration Start builds, so a second Start
        /// rebinds the client callbacks to the newest driver manager.
        /// </summary>
        private readonly InternalNatEvents _internalNatEvents = new InternalNatEvents();
        private LocalNetworkDriverManager _localNetworkDriverManager;

        public INatConfiguration StartFromPath(string driverPath)
        {
            // Stays null if the executor never runs the action, so callers can get null back.
            INatConfiguration instance = null;
            // The executor receives the driver path together with the Start call to run.
            new InstanceSafeWinDivertExecutor()
                .Execute(() => { instance = Start(); }, driverPath);
            return instance;
        }

        public INatConfiguration Start(INatConfiguration optionalConfiguration = null)
        {
            ITimeProvider timeProvider = new SystemTimeProvider();
            var natConfiguration = new NatConfiguration(timeProvider, Options, _internalNatEvents)
                {Clients = Array.Empty<IPAddress>()};
            // Re-resolves the gateway on every address change; the call below sets it once now,
            // since no event has fired yet.
            new NetworkInterfacesNotifier(natConfiguration).AddrChangedEvent += ()
                => natConfiguration.Routing.UpdateGatewayAutomatically();
            natConfiguration.Routing.UpdateGatewayAutomatically();
            _localNetworkDriverManager = new LocalNetworkDriverManager(natConfiguration, 
                natConfiguration.Running, Options);

            // Only the forward layer is opened in Start; the local network layer waits until these
            // callbacks report the first client.
            _internalNatEvents.OnClientConnected = _localNetworkDriverManager.NotifyNewClient;
            _internalNatEvents.OnClientDisconnected = _localNetworkDriverManager.NotifyDisconnectedClient;
            var (handleForward, forwardThread) = PacketUtilities.DriverForward(natConfiguration, 
                MelranexDivert.WinDivertLayer.Forward, natConfiguration.Handlers.OnForwardPacket);
            natConfiguration.Running.HandleForwardNetwork = handleForward;
            natConfiguration.Running.ForwardThread = forwardThread;

            return natConfiguration;
        }

        public void EnableAdapterRouting(string adapterName)
        {
            // Double quotes are stripped so the name stays inside the quoted netsh argument; a
            // null name stays null and interpolates as empty text.
            var safeAdapterName = SanitizeAdapterName(adapterName);
            var checkResult = ProcessLauncher
                .Run("netsh",
                    $"interface ipv4 set interface \"{safeAdapterName}\" forwarding=enabled");
            // The state is read back with a second netsh call and judged from that listing, while
            // checkResult only feeds the messages.
            var forwardingStatus = ProcessLauncher.Run("netsh",
                $"interface ipv4 show interfaces interface=\"{safeAdapterName}\" level=verbose");
            var forwardingEnabled = IsForwardingEnabled(forwardingStatus);
            // Null means the listing had no Forwarding line and too few lines for the fallback;
            // enabling then throws with both commands' output.
            if (forwardingEnabled == null)
            {
                Options.Log("netsh did not found adapter while checking if forwarding is enabled. Adapter name: "
                    + adapterName, MelranexLogLevel.Error);
                throw new CommandRunnerException(checkResult.Error + "; Output: "
                + checkResult.Output + "\nForwarding check output: " + forwardingStatus.Output
                + "\nForwarding Error: " + forwardingStatus.Error);
            }

            // A readable but disabled state is only logged, not thrown.
            if (forwardingEnabled.HasValue && !forwardingEnabled.GetValueOrDefault())
            {
                Options.Log("netsh was not able to find if forwarding is enabled." +
                        "Output: " + checkResult.Output
                    + "\nOutput Error: " + checkResult.Error
                    + "\nInterface table: " + forwardingStatus.Output
                    + "\nInterface Error: " + forwardingStatus.Error,
                    MelranexLogLevel.Information);
            }
        }

        public void DisableAdapterRouting(string adapterName)
        {
            var safeAdapterName = SanitizeAdapterName(adapterName);
            var checkResult = ProcessLauncher
                .Run("netsh",
                    $"interface ipv4 set interface \"{safeAdapterName}\" forwarding=disabled");
            var forwardingStatus = ProcessLauncher.Run("netsh",
                $"interface ipv4 show interfaces interface=\"{safeAdapterName}\" level=verbose");
            var forwardingEnabled = IsForwardingEnabled(forwardingStatus);
            // Unlike enabling, an unreadable state on disable is only logged.
            if (forwardingEnabled == null)
            {
                Options.Log("netsh did not found adapter while checking if forwarding is disabled. Adapter name: "
                    + adapterName, MelranexLogLevel.Debug);
                Options.Log(checkResult.Error + "; Output: " + checkResult.Output 
                    + "\nForwarding check output: " + forwardingStatus.Output
                    + "\nForwarding Error: " + forwardingStatus.Error,
                    MelranexLogLevel.Information);
            }

            // Forwarding still reported as enabled after the disable command is logged at
            // Information level.
            if (forwardingEnabled.HasValue && forwardingEnabled.GetValueOrDefault())
            {
                Options.Log("netsh was not able to find if forwarding is disabled." +
                        "Output: " + checkResult.Output
                    + "\nOutput Error: " + checkResult.Error
                    + "\nInterface table: " + forwardingStatus.Output
                    + "\nInterface Error: " + forwardingStatus.Error,
                    MelranexLogLevel.Information);
            }
        }

        private static string SanitizeAdapterName(string adapterName)
        {
            return adapterName?.Replace("\"", string.Empty);
        }

        private bool? IsForwardingEnabled(CommandRunnerResult result)
        {
            // Keeps only the non-empty lines that contain a colon, the key : value lines of
            // netsh's listing.
            var splittedOutput = result.Output
                .Split(new[] {'\n', '\r'}, StringSplitOptions.RemoveEmptyEntries)
                .Where(t => t.Contains(":")).ToArray();;
            // Example: a line "Forwarding : enabled" yields "enabled" and the method returns true,
            // while "disabled" returns false.
            var forwardingKeyActive = IsForwardingKeyActive(splittedOutput);
            if (forwardingKeyActive == null)
            {
                // Fallback when no line names Forwarding: the twelfth key-value line is taken, and
                // twelve or fewer lines... fewer than twelve lines count as not found.
                if (splittedOutput.Length <= 11)
                {
                    return null;
                }
                forwardingKeyActive = SeparateForwarding(splittedOutput[11])[1];
            }

            // The comparison ignores case under the current culture, so "Enabled" also counts.
            return forwardingKeyActive.Equals("enabled", StringComparison.CurrentCultureIgnoreCase);
        }

        private string IsForwardingKeyActive(string[] splittedOutput)
        {
            // Only the first matching line is used, so a later line that also contains Forwarding
            // is ignored.
            var forwardingKeyWithValue = splittedOutput.Where(t => t.Contains("Forwarding"))
                .Select(t => t.Trim()).FirstOrDefault();
            if (forwardingKeyWithValue == null)
            {
                return null;
            }
            
            return SeparateForwarding(forwardingKeyWithValue)[1];
        }

        private string[] SeparateForwarding(string forwardingKeyWithValue)
        {
            return 
                forwardingKeyWithValue.Split(new[]{':'})
                    .Select(t => t.Trim()).ToArray();
        }

        public RoutingOptions Options { get; } = new RoutingOptions();
    }
}
