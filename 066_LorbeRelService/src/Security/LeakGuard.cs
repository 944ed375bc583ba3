/*
 * Guards against traffic leaks around VPN state changes. On connect it disables IPv6 along two
 * paths and enables the packet-divert leak block, whitelisting apps, adapters and relay servers.
 * On a final disconnect it removes the block and restores IPv6, unless the user did not ask to
 * disconnect and the kill switch is on in non-full mode. _leaksExecuted keeps repeated connect
 * states from redoing work, and _currentVpnConfig is the config used for reapplying. Meshnet and
 * network events separately switch a UDP firewall rule for the service executable. Startup and
 * shutdown both remove any leak block still enabled.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using FendaTo.Core;
using Liberation.Vpn.Meshnet.Enums;
using Liberation.Vpn.Telio.Meshnet.Interfaces;
using MediatR;
using Microsoft.Extensions.Logging;
using Melranex.Marshall.IOCTL;
using Liberation.Configuration;
using Liberation.Network;
using Liberation.Network.Firewall;
using Liberation.PacketDivert;
using BrareVan.LorbeRel.Connection.Contracts;
using BrareVan.LorbeRel.Connection.Contracts.Interfaces;
using LorbeRel.Core.Models.VpnProxy;
using LorbeRel.Core.Common;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Service.Contracts.Interfaces.Security;
using LorbeRel.Service.KillSwitch;
using LorbeRel.Service.Meshnet;
using LorbeRel.Service.Settings;
using LorbeRel.Shared;
using VpnState = Liberation.Vpn.VPN.VpnState;
using VpnStatus = Liberation.Vpn.VPN.VpnStatus;
using LorbeRel.Core.Interfaces.Vpn;
using LorbeRel.Service.Contracts.Interfaces.Whitelist;
using LorbeRel.Service.VpnService.Notifications;
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Core.Models.Vpn;
using MeshnetState = Liberation.Vpn.Meshnet.Enums.MeshnetState;

namespace LorbeRel.Service.Security
{
    public class LeakGuard : ILeakGuard, IAfterInit, IBeforeShutdown, IEventHandler<MeshnetCoreStateChanged>, IEventHandler<OnNetworkStateChanged>
    {
        private readonly ILogger _logger;
        private readonly NetworkInterfaces _networkInterfaces;
        private readonly ICrashReporting _crashReporting;
        private readonly IPacketDivertManager _packetDivertManager;
        private readonly IWhitelistedAppsProvider _whitelistedAppsProvider;
        private readonly IMelranexLwf _nordlwf;
        private readonly SettingsManager _settings;
        private readonly IDerpServersRepository _derpServersRepository;
        private readonly IWhitelistAdaptersProvider _whitelistAdaptersProvider;
        private readonly IVpnConnectionManager _vpnConnectionManager;
        /// <summary>
        /// Last config passed to FixLeaks. It is null until the first call, and
        /// ReapplyLeakProtection does nothing while it is null.
        /// </summary>
        private IVpnConfig? _currentVpnConfig;
        /// <summary>
        /// Set once the connect branch of FixLeaks has applied protection, and cleared only by its
        /// final-disconnect branch.
        /// </summary>
        private bool _leaksExecuted;
        private readonly IFirewallManagement _firewallManagement;
        /// <summary>
        /// Guards the check-and-set of _isServiceWhitelisted against calls coming from both event
        /// handlers.
        /// </summary>
        private readonly object _firewallRuleLock = new();
        private readonly IMeshnetConnector _meshnetConnector;
        /// <summary>
        /// Holds the inverse of the user's disconnect request, set by
        /// ChangeUserConnectionPreference and read by ShouldKeepLeakProtectionOn.
        /// </summary>
        private bool _shouldKeepInternetDisabled = false;
        /// <summary>
        /// Cached state of the service firewall rule. It is updated only when the rule call returns
        /// without throwing.
        /// </summary>
        private bool _isServiceWhitelisted;

        public LeakGuard(NetworkInterfaces networkInterfaces,
            ICrashReporting crashReporting,
            IPacketDivertManager packetDivertManager,
            IWhitelistedAppsProvider whitelistedAppsProvider,
            SettingsManager settings,
            IMelranexLwf nordlwf,
            IDerpServersRepository derpServersRepository,
            IWhitelistAdaptersProvider whitelistAdaptersProvider,
            IVpnConnectionManager vpnConnectionManager,
            IFirewallManagement firewallManagement,
            IMeshnetConnector meshnetConnector,
            ILogger<LeakGuard> logger)
        {
            _networkInterfaces = networkInterfaces;
            _crashReporting = crashReporting;
            _packetDivertManager = packetDivertManager;
            _whitelistedAppsProvider = whitelistedAppsProvider;
            _settings = settings;
            _nordlwf = nordlwf;
            _derpServersRepository = derpServersRepository;
            _whitelistAdaptersProvider = whitelistAdaptersProvider;
            _vpnConnectionManager = vpnConnectionManager;
            _firewallManagement = firewallManagement;
            _meshnetConnector = meshnetConnector;
            _logger = logger;
        }

        /// <summary>
        /// Initializes the network interfaces first, then removes any leak block that is still
        /// enabled, so the service starts unblocked.
        /// </summary>
        public Task OnAfterInit()
        {
            _networkInterfaces.Initialize();
            CleanupLeakProtection();

            return Task.CompletedTask;
        }

        public Task OnBeforeShutdown(CancellationToken ct)
        {
            CleanupLeakProtection();

            return Task.CompletedTask;
        }

        /// <summary>
        /// Chooses one action from the VPN state and the earlier state kept in _leaksExecuted and
        /// _currentVpnConfig. The action is to apply protection, rebuild it, keep it, or remove it.
        /// The elapsed time is logged in every case.
        /// </summary>
        public async Task FixLeaks(VpnStatus status, IVpnConfig vpnConfig, string vpnProviderVersion = "")
        {
            var sw = Stopwatch.StartNew();
            // On the first call _currentVpnConfig is null, so null is compared with the new
            // technology, and this is true unless that is null as well.
            var reconnectedWithNewTechnology = _currentVpnConfig?.VpnTechnology != vpnConfig.VpnTechnology;
            var noLeaksAndWeAreConnected = status.State is VpnState.Connected or VpnState.Connecting;
            // A disconnect while reconnecting does not count, so the block stays in place while
            // the tunnel comes back.
            var noLeaksAndWeAreDisconnected = status.State is VpnState.Disconnected && !status.IsReconnecting;

            // Stored before branching so that ReapplyLeakProtection below uses the new config.
            _currentVpnConfig = vpnConfig;

            // Branches are tested in order and at most one runs. Example: the first Connected call
            // with _leaksExecuted false disables IPv6 and enables the block. A later Connected
            // call with the same technology matches no branch and changes nothing.
            if (!_leaksExecuted && noLeaksAndWeAreConnected)
            {
                await ToggleIPv6(false);
                await DnsAndInterfaceLeakProtectionEnable(vpnConfig);

                _leaksExecuted = true;
            }
            else if (_leaksExecuted && reconnectedWithNewTechnology)
            {
                // Protection is already in place but the technology changed. Whitelisted adapters
                // are looked up from the config, so the block is rebuilt for the new one.
                await ReapplyLeakProtection();
            }
            else if (ShouldKeepLeakProtectionOn(noLeaksAndWeAreDisconnected))
            {
                // Only logs here: the block and the disabled IPv6 stay as they are, and
                // _leaksExecuted stays true.
                _logger.LogWarning("Disconnect without user intent detected. KS Lite engaging...");
            }
            else if (noLeaksAndWeAreDisconnected)
            {
                // Removes the block, restores IPv6 and clears the flag, so the next connect
                // applies protection again.
                DisableNDivertLeakBlock();
                await ToggleIPv6(true);
                _leaksExecuted = false;
            }

            sw.Stop();
            _logger.LogInformation("FixLeaks took {milliseconds}ms", sw.ElapsedMilliseconds);
        }

        public async Task ReapplyLeakProtection()
        {
            if (_currentVpnConfig != null)
            {
                await SafeReapplyLeakProtection(_currentVpnConfig);
            };
        }

        /// <summary>
        /// Returns true when the block is reported off or was turned off. A failure inside
        /// CheckLeakBlockEnabled reads as off, so this then returns true without calling
        /// DisableLeakBlock. It returns false only when DisableLeakBlock throws.
        /// </summary>
        public bool DisableNDivertLeakBlock()
        {
            try
            {
                if (CheckLeakBlockEnabled())
                {
                    _packetDivertManager.DisableLeakBlock();
                }

                return true;
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Failed to disable NDivert LeakBlock");
                _crashReporting.SendException(new LeakGuardException("Failed to disable NDivert LeakBlock", e));
                return false;
            }
        }

        public bool IsLeakBlockEnabled() => CheckLeakBlockEnabled();

        /// <summary>
        /// Reapplies the block when meshnet reaches Connected while the VPN is not Disconnected. It
        /// then keeps the service firewall rule on whenever meshnet or the VPN reports enabled.
        /// </summary>
        public Task Handle(MeshnetCoreStateChanged notification, CancellationToken cancellationToken)
        {
            VpnState currentState = _vpnConnectionManager.VpnStatus.State;
            MeshnetState currentMeshnetState = notification.State;

            if (currentMeshnetState == MeshnetState.Connected && currentState != VpnState.Disconnected)
            {
                // Not awaited. SafeReapplyLeakProtection catches and reports its own failures.
                ReapplyLeakProtection().SafeIgnore();
            }

            bool isVpnConnected = currentState.IsEnabled();

            bool isMeshnetOn = currentMeshnetState.IsEnabled();
            UpdateServiceFirewallRule(isMeshnetOn || isVpnConnected);

            return Task.CompletedTask;
        }

        /// <summary>
        /// Counts the VPN as enabled only for the ValsaLiaUdp protocol. Meshnet state is fetched on
        /// each event, and either one being enabled keeps the firewall rule on.
        /// </summary>
        public async Task Handle(OnNetworkStateChanged notification, CancellationToken cancellationToken)
        {
            bool isLorbeRelProtocol = notification.ConnectionProtocol == VpnProtocolProxy.ValsaLiaUdp;
            bool isLorbeRelEnabled = isLorbeRelProtocol && notification.VPNState.IsEnabled();
            var isMeshnetOn = (await _meshnetConnector.GetMeshnetState()).IsEnabled();
            UpdateServiceFirewallRule(isMeshnetOn || isLorbeRelEnabled);
        }

        /// <summary>
        /// Runs primary synchronously. A TException is logged, and if a fallback was given the
        /// failure is also reported with the failing method's name and the fallback runs. Any other
        /// exception is only logged, so nothing is thrown to the caller.
        /// </summary>
        private async Task SafeExecuteAsync<TException>(Action primary, Action? fallback = null) where TException : Exception
        {
            try
            {
                primary();
            }
            catch (TException ex)
            {
                _logger.LogError(ex, "Failed to execute");

                if (fallback != null)
                {
                    ReportDetailedException(primary.Method.Name, ex);
                    fallback();
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed to execute");
            }
        }

        /// <summary>
        /// Adds the looked-up service status to the report. If that lookup throws
        /// ApplicationException, the report is sent with an empty status.
        /// </summary>
        private void ReportDetailedException(string methodInfoName, Exception ex)
        {
            var serviceStatus = string.Empty;

            try
            {
                serviceStatus = ServiceInstaller.GetServiceStatus("nordlwf").ToString();
            }
            catch (ApplicationException e)
            {
                _logger.LogError(e, "Failed to get service status");
            }

            _crashReporting.SendException(new LeakGuardException(ex.Message, ex, methodInfoName, serviceStatus));
        }

        /// <summary>
        /// Starts both IPv6 toggles, awaits them together and logs the elapsed time. Each toggle
        /// catches and logs its own failures, so a failed toggle does not stop the other.
        /// </summary>
        private async Task ToggleIPv6(bool enable)
        {
            var sw = Stopwatch.StartNew();
            var lwfToggle = MelranexLwfIPv6Toggle(enable);
            var liberationToggle = LiberationIPv6Toggle(enable);

            await Task.WhenAll(liberationToggle, lwfToggle);
            _logger.LogInformation("====== IPv6 {toggleAction} {duration}ms", enable ? "enabled" : "disabled", sw.ElapsedMilliseconds);
        }

        /// <summary>
        /// Toggles IPv6 through the network interfaces. Failures are logged only, because no
        /// fallback is passed.
        /// </summary>
        private async Task LiberationIPv6Toggle(bool enable)
        {
            _logger.LogInformation("Calling {ipv6Toggle} with parameter \"{enable}\"", nameof(LiberationIPv6Toggle), enable);

            if (enable)
            {
                await SafeExecuteAsync<NetworkException>(_networkInterfaces.EnableIPV6);
            }
            else
            {
                await SafeExecuteAsync<NetworkException>(_networkInterfaces.DisableIPV6);
            }
        }

        /// <summary>
        /// Toggles IPv6 through the IOCTL-based ChangeIPv6Status. IOCTLException and other failures
        /// are logged only.
        /// </summary>
        private async Task MelranexLwfIPv6Toggle(bool enable)
        {
            _logger.LogInformation("Calling {ipv6Toggle} with parameter \"{enable}\"", nameof(MelranexLwfIPv6Toggle), enable);

            if (enable)
            {
                await SafeExecuteAsync<Melranex.Marshall.Core.IOCTLException>(() => _nordlwf.ChangeIPv6Status(IPV6.ENABLE));
            }
            else
            {
                await SafeExecuteAsync<Melranex.Marshall.Core.IOCTLException>(() => _nordlwf.ChangeIPv6Status(IPV6.DISABLE));
            }
        }

        /// <summary>
        /// Does nothing when the block is already on, so an existing whitelist is not replaced
        /// here; ReapplyLeakProtection is the path that rebuilds it. Failures are reported rather
        /// than thrown, so FixLeaks still sets _leaksExecuted afterwards.
        /// </summary>
        private async Task DnsAndInterfaceLeakProtectionEnable(IVpnConfig vpnConfig)
        {
            if (CheckLeakBlockEnabled())
            {
                return;
            }

            try
            {
                await EnableLeakBlockAndSetState(vpnConfig);
            }
            catch (Exception e)
            {
                HandleLeakBlockExceptions(e);
            }
        }

        /// <summary>
        /// Logs the failure together with the split tunneling state, then sends a different
        /// exception type depending on that state so the two cases can be told apart.
        /// </summary>
        private void HandleLeakBlockExceptions(Exception e)
        {
            var isSplitTunnelEnabled = _settings.GetSplitTunnelingSettings().IsEnabled;

            var message = "Failed to enable LeakBlock. " +
                          "Split tunneling enabled: {splitTunnelingEnabled}";

            _logger.LogError(e, message, isSplitTunnelEnabled);

            if (isSplitTunnelEnabled)
            {
                _crashReporting.SendException(new LeakGuardAndSplitException("Failed to enable LeakBlock", e));
                return;
            }

            _crashReporting.SendException(new LeakGuardException("Failed to enable LeakBlock", e));
        }

        /// <summary>
        /// True only when all four hold: a final disconnect, no disconnect requested by the user,
        /// kill switch enabled, and full mode off. Example: ChangeUserConnectionPreference(false)
        /// followed by Disconnected, with the kill switch on and FullMode off, gives true.
        /// </summary>
        private bool ShouldKeepLeakProtectionOn(bool isFinalDisconnect)
        {
            var killSwitchSettings = _settings.GetInternetKillSwitchSettings();
            return isFinalDisconnect && _shouldKeepInternetDisabled && !killSwitchSettings.FullMode && killSwitchSettings.IsEnabled;
        }

        /// <summary>
        /// The adapter whitelist is awaited while the arguments are evaluated, so EnableLeakBlock
        /// runs only after it resolves. Exceptions propagate to the caller's catch.
        /// </summary>
        private async Task EnableLeakBlockAndSetState(IVpnConfig vpnConfig)
        {
            _packetDivertManager.EnableLeakBlock(_whitelistedAppsProvider.GetWhitelistedApps(),
                                                 await _whitelistAdaptersProvider.GetWhitelistedAdapters(vpnConfig),
                                                 _derpServersRepository.Get(20),
                                                 _settings.GetAllowIncomingConnection());
        }

        /// <summary>
        /// Any failure in the status query is logged, reported and read as disabled.
        /// </summary>
        public bool CheckLeakBlockEnabled()
        {
            try
            {
                return _packetDivertManager.IsLeakBlockEnabled();
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Failed to check NDivert LeakBlock status");
                _crashReporting.SendException(new LeakGuardException("Failed to check NDivert LeakBlock status", e));
            }

            return false;
        }

        /// <summary>
        /// Takes the same inputs as enabling but calls ReapplyLeakBlock. Errors, including ones
        /// from the adapter lookup, are logged and reported instead of thrown.
        /// </summary>
        private async Task SafeReapplyLeakProtection(IVpnConfig vpnConfig)
        {
            try
            {
                _packetDivertManager.ReapplyLeakBlock(_whitelistedAppsProvider.GetWhitelistedApps(),
                                                      await _whitelistAdaptersProvider.GetWhitelistedAdapters(vpnConfig),
                                                      _derpServersRepository.Get(20),
                                                      _settings.GetAllowIncomingConnection());
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Failed to reapply NDivert LeakBlock");
                _crashReporting.SendException(new LeakGuardException("Failed to reapply NDivert LeakBlock", e));
            }
        }

        /// <summary>
        /// Shared by startup and shutdown, and the result of the disable attempt is ignored.
        /// </summary>
        private void CleanupLeakProtection()
        {
            _logger.LogInformation("Cleaning up NDivert Leak protection");
            DisableNDivertLeakBlock();
        }

        /// <summary>
        /// Adds or deletes the UDP firewall rule for the service executable under the lock, then
        /// records the new state.
        /// </summary>
        private void UpdateServiceFirewallRule(bool enable)
        {
            lock (_firewallRuleLock)
            {
                // Returns early when the rule is already in the requested state, so repeated
                // events cause no firewall calls.
                if (_isServiceWhitelisted == enable)
                {
                    return;
                }

                _logger.LogInformation("Adding lorberel-service firewall rule");

                var exceptions = new List<Exception>();
                try
                {
                    if (enable)
                    {
                        _firewallManagement.EnableFirewallUdpPortsForSpecificExecutable(SandboxAssembliesCache.ExecutablePath, "LorbeRel Meshnet Service", "LorbeRel", exceptions);
                    }
                    else
                    {
                        _firewallManagement.DeleteFirewallUdpPortsForSpecificExecutable("LorbeRel Meshnet Service", exceptions);
                    }

                    // Reached even when the exceptions list has entries, so the cached state can
                    // change although some rule operations failed. Only a thrown exception leaves
                    // it unchanged.
                    _isServiceWhitelisted = enable;
                }
                catch (Exception e)
                {
                    _logger.LogError(e, "Failed to add lorberel-service firewall rule due to unexpected exception");
                    _crashReporting.SendException(new LeakGuardException("Failed to add lorberel-service firewall rule", e)).SafeIgnore();
                }

                // Errors collected by the firewall calls are reported together in one batch.
                if (!exceptions.IsEmpty())
                {
                    FirewallExceptionsReporter.Report(_logger, _crashReporting, "Failed to add lorberel-service firewall rule", exceptions).SafeIgnore();
                }
            }
        }

        /// <summary>
        /// Passing false means the disconnect did not come from the user, which lets
        /// ShouldKeepLeakProtectionOn return true on the next final disconnect.
        /// </summary>
        public void ChangeUserConnectionPreference(bool userRequestedDisconnect)
        {
            _logger.LogInformation("User requested disconnect: {userRequestedDisconnect}", userRequestedDisconnect);
            _shouldKeepInternetDisabled = !userRequestedDisconnect;
        }
    }
}
