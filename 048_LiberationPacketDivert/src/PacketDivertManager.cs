/*
 * Wraps a packet-diversion driver control object in one service that switches kill switch, leak
 * block, temporary leak block, local network block, meshnet layers, firewall whitelist rule and
 * split tunneling on and off, and reports whether each is active. Every public method takes a
 * single static lock, so calls from all instances run one at a time; because C# monitors are
 * reentrant, methods called while the lock is held can take it again. Most state changes go
 * through ExecuteInTransaction, which begins a driver transaction, runs the work and commits, or
 * aborts, logs and rethrows on failure. Enable methods first turn off a feature the driver reports
 * as active, so calling them again replaces its settings. After most operations Deinitialize
 * releases the driver when the configuration asks for it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Liberation.PacketDivert.Logging;
using Liberation.PacketDivert.Models;
using Liberation.PacketDivert.Wrapper;
using Liberation.Shared;

namespace Liberation.PacketDivert
{
    /// <summary>
    /// Keeps no feature state of its own; whether a feature is on is always asked of the driver
    /// control object.
    /// </summary>
    public class PacketDivertManager : IPacketDivertManager
    {
        /// <summary>
        /// Every driver call in this class goes through this object; it is set in the constructor
        /// and never replaced.
        /// </summary>
        private readonly INDivertControl _nDivertControl;
        /// <summary>
        /// Static, so one lock is shared by every instance in the process, and two managers cannot
        /// run driver transactions at the same time.
        /// </summary>
        private static readonly object _instanceLock = new object();

        /// <summary>
        /// When true, Deinitialize releases the driver after each operation that calls it; when
        /// false, Deinitialize does nothing beyond taking the lock.
        /// </summary>
        private readonly bool _releaseDriverAfterEveryAction;

        private readonly ILog _log = LogProvider.GetCurrentClassLogger();

        /// <summary>
        /// Copies only the bool release flag out of the configuration object, so later changes to
        /// that object are not seen here.
        /// </summary>
        public PacketDivertManager(IPacketDivertManagerConfiguration packetDivertManagerConfiguration, INDivertControl nDivertControl)
        {
            _releaseDriverAfterEveryAction = packetDivertManagerConfiguration.ReleaseDriverAfterEveryAction;
            _nDivertControl = nDivertControl;
        }

        /// <summary>
        /// GetVersion takes the same lock again, which the reentrant monitor allows. Its own
        /// Deinitialize call may release the driver before Initialize returns.
        /// </summary>
        public void Initialize()
        {
            lock (_instanceLock)
            {
                _log.Info($"Initialize. Is 64bit process: {Environment.Is64BitProcess}. Assembly version: {typeof(PacketDivertManager).Assembly.GetName().Version}");
                _log.Info($"SplitTunneling driver version: {GetVersion()}");
            }

        }

        /// <summary>
        /// Reads the driver's version record, formats it as two lines, hands the record back, then
        /// calls Deinitialize. Example: Sys 2.1.7 and ABI 3.0 give "Sys Version: 2.1.7\r\nABI
        /// version: 3.0".
        /// </summary>
        public string GetVersion()
        {
            lock (_instanceLock)
            {
                _log.Info("Getting NDivert driver version");
                NDivertVersionInfoStruct ndVersionInfo = _nDivertControl.AcquireVersionInfo();

                string version = $"Sys Version: {ndVersionInfo.SysMajor}.{ndVersionInfo.SysMinor}.{ndVersionInfo.SysBuild}\r\n"
                                  + $"ABI version: {ndVersionInfo.AbiMajor}.{ndVersionInfo.AbiMinor}";

                _nDivertControl.ReleaseVersionInfo(ndVersionInfo);
                Deinitialize();

                return version;
            }
        }

        /// <summary>
        /// Replaces any active split tunneling with the given settings in one transaction. It turns
        /// split tunneling off if the driver reports it on, builds VPN and local bind addresses,
        /// copies both app lists as path and startup-argument pairs, and enables it. Any failure,
        /// including an unknown mode, aborts the whole transaction and rethrows.
        /// </summary>
        public void EnableSplitTunneling(SplitTunnelingSettings splitTunnelingSettings)
            => ExecuteInTransaction(() =>
            {
                _log.Info($"EnableSplitTunneling {splitTunnelingSettings.SplitTunnelingMode} start");
                // Reinitialize if split tunneling was stopped by driver internally
                if (_nDivertControl.IsSplitEnabled())
                {
                    _nDivertControl.SplitDisable();
                }


                NDivertBindAddress bindAddressVpn = NDivertBindAddress.Create(splitTunnelingSettings.VpnIpAddressConfiguration);
                NDivertBindAddress bindAddressLocal = NDivertBindAddress.Create(splitTunnelingSettings.LocalIpAddressConfiguration);

                // Included apps and whitelisted apps become separate arrays that keep the
                // settings' order. Both are materialized before the driver call.
                NDivertPathArgs[] includedAppsAndStartupArgs = splitTunnelingSettings.AppList
                        .Select(x => new NDivertPathArgs(x.Path, x.StartupArgs)).ToArray();
                NDivertPathArgs[] whitelistedAppsAndStartupArgs = splitTunnelingSettings.WhitelistedApps
                        .Select(x => new NDivertPathArgs(x.Path, x.StartupArgs)).ToArray();

                // disables VPN for included apps or enables VPN for included apps
                bool disableVpnForApps = SplitTunnelingModeToBoolConverter(splitTunnelingSettings.SplitTunnelingMode);

                // The local address comes before the VPN address here, the reverse of the order in
                // which they were created; keep this order when editing. The bool comes from
                // SplitTunnelingModeToBoolConverter.
                _nDivertControl.SplitEnable(ref bindAddressLocal, ref bindAddressVpn, disableVpnForApps, includedAppsAndStartupArgs, whitelistedAppsAndStartupArgs);
                _log.Info("EnableSplitTunneling finished");
            }, "Failed to enable SplitTunneling");

        /// <summary>
        /// Repeats the ExecuteInTransaction steps inline and adds a success log after commit. A
        /// shutdown-in-progress error is swallowed with neither commit nor abort. Any other error
        /// aborts, is logged and rethrown. Deinitialize runs in every case.
        /// </summary>
        public void DisableSplitTunneling()
        {
            lock (_instanceLock)
            {
                try
                {
                    _nDivertControl.BeginTransaction();
                    _log.Info("DisableSplitTunneling SplitDisable");
                    _nDivertControl.SplitDisable();
                    _nDivertControl.CommitTransaction();

                    _log.Info("SplitTunneling successfully disabled");
                }
                catch (NDivertException e) when (e.IsSystemShutdownInProgressException())
                {
                    // no need for logging
                }
                catch (Exception e)
                {
                    // Abort runs before logging and rethrowing, so the transaction is closed
                    // before the caller sees the error.
                    _nDivertControl.AbortTransaction();
                    _log.ErrorException("Failed to disable SplitTunneling", e);
                    throw;
                }
                finally
                {
                    Deinitialize();
                }

            }
        }

        /// <summary>
        /// Passes true to EnsurePacketDivertDriverRunning. Unlike most methods here, it neither
        /// opens a transaction nor calls Deinitialize.
        /// </summary>
        public void RestartPacketDivertDriver()
        {
            lock (_instanceLock)
            {
                _log.Info("Restarting SplitTunneling driver");
                _nDivertControl.EnsurePacketDivertDriverRunning(true);
            }
        }

        /// <summary>
        /// Runs under the lock but without a transaction and without a Deinitialize call.
        /// </summary>
        public void StopPacketDivertDriver()
        {
            lock (_instanceLock)
            {
                _log.Info("Stopping SplitTunneling driver");
                _nDivertControl.StopPacketDivertDriver();
            }
        }

        /// <summary>
        /// Public and called from inside other locked methods, where it takes the same monitor
        /// again. With the release flag false, it only takes and frees the lock.
        /// </summary>
        public void Deinitialize()
        {
            lock (_instanceLock)
            {
                if (_releaseDriverAfterEveryAction)
                {
                    _log.Info("Releasing NDivert driver");
                    _nDivertControl.ReleaseDriver();
                    _log.Info("NDivert driver released");
                }
            }
        }
        /// <summary>
        /// Rebuilds the kill switch in one transaction. It turns off an active one, then enables it
        /// with the given app paths, adapter LUIDs resolved from the interface names, and IPs
        /// converted to unsigned integers. allowIncomingConnections is passed through unchanged.
        /// </summary>
        public void EnableInternetKillSwitch(IEnumerable<string> whitelistedAppsExecutables, IEnumerable<string> whitelistedInterfaces, IPAddress[] whitelistedIps, bool allowIncomingConnections = false)
            => ExecuteInTransaction(() =>
            {
                _log.Info("InternetKillSwitch start");
                // Reinitialize if killswitch was stopped by driver internally
                if (_nDivertControl.IsInternetKillswitchEnabled())
                {
                    _nDivertControl.DisableInternetKillSwitch();
                }

                string[] whitelistedApps = whitelistedAppsExecutables.ToArray();
                string[] whitelistedLuids = whitelistedInterfaces.ToArray();
                // A name may resolve to zero or several LUIDs, so the count logged below can
                // differ from the number of names. For example, two names yielding 1 and 2 LUIDs
                // log "found 3".
                long[] allowedLuids = GetAdaptersLuids(whitelistedLuids);
                uint[] whitelistedIPs = whitelistedIps.ConvertToUintArray();

                _log.Info($"InternetKillSwitch. Whitelisted interface:{string.Join(",", whitelistedLuids)} - found {allowedLuids.Length} LUIDs. Whitelisted {whitelistedIps.Length} IPs");
                _log.Debug($"InternetKillSwitch. Whitelisted apps: " + string.Join(", ", whitelistedApps));
                _nDivertControl.EnableInternetKillSwitch(whitelistedApps, allowedLuids, whitelistedIPs, allowIncomingConnections);
                _log.Info("InternetKillSwitch finished");
            }, "Failed to Enable InternetKillSwitch");

        /// <summary>
        /// Same pattern for meshnet layers, but it resolves exactly one interface name, calling
        /// GetAdapterLuidArray directly instead of GetAdaptersLuids.
        /// </summary>
        public void MeshnetLayersEnable(string whitelistedInterface, IPAddress[] whitelistedIps) => ExecuteInTransaction(() =>
            {
                _log.Info("MeshnetLayersEnable. Whitelisted interface: " + whitelistedInterface);

                // Reinitialize if MeshnetLayers was stopped by driver internally
                if (_nDivertControl.IsMeshnetLayersEnabled())
                {
                    _nDivertControl.MeshnetLayersDisable();
                }

                long[] whitelistedLuid = _nDivertControl.GetAdapterLuidArray(whitelistedInterface);

                uint[] whitelistedIPs = whitelistedIps.ConvertToUintArray();

                _nDivertControl.MeshnetLayersEnable(whitelistedLuid, whitelistedIPs);

                _log.Info("MeshnetLayersEnable finished");
            }, "Failed to execute MeshnetLayersEnable");

        /// <summary>
        /// Reapply only forwards to the full enable, which turns off active layers first inside the
        /// same transaction.
        /// </summary>
        public void MeshnetLayersReapply(string whitelistedInterface, IPAddress[] whitelistedIps) =>
            MeshnetLayersEnable(whitelistedInterface, whitelistedIps);

        /// <summary>
        /// Disables without first asking the driver whether the layers are on.
        /// </summary>
        public void MeshnetLayersDisable() => ExecuteInTransaction(() =>
            {
                _log.Info("MeshnetLayersDisable");

                _nDivertControl.MeshnetLayersDisable();

                _log.Info("MeshnetLayersDisable finished");
            }, "Failed to execute MeshnetLayersDisable");

        /// <summary>
        /// A shutdown-in-progress error yields false. Any other error reaches the caller unlogged.
        /// Deinitialize runs either way because it sits in finally.
        /// </summary>
        public bool IsMeshnetLayersEnabled()
        {
            lock (_instanceLock)
            {
                try
                {
                    bool isEnabled = _nDivertControl.IsMeshnetLayersEnabled();
                    return isEnabled;
                }
                catch (NDivertException e) when (e.IsSystemShutdownInProgressException())
                {
                    return false;
                }
                finally
                {
                    Deinitialize();
                }
            }
        }

        /// <summary>
        /// Replaces any active whitelist rule with one for the given executable path, all within
        /// one transaction.
        /// </summary>
        public void ThreatProtectionFirewallWhitelistRuleEnable(string pathToExecutable) => ExecuteInTransaction(() =>
            {
                _log.Info("ThreatProtectionFirewallWhitelistRuleEnable");

                // Reinitialize if the whitelist rule was stopped by driver internally
                if (_nDivertControl.IsThreatProtectionFirewallWhitelistRuleEnabled())
                {
                    _nDivertControl.ThreatProtectionFirewallWhitelistRuleDisable();
                }

                _nDivertControl.ThreatProtectionFirewallWhitelistRuleEnable(pathToExecutable);

                _log.Info("ThreatProtectionFirewallWhitelistRuleEnable finished");
            }, "Failed to execute ThreatProtectionFirewallWhitelistRuleEnable");

        public void ThreatProtectionFirewallWhitelistRuleDisable() => ExecuteInTransaction(() =>
            {
                _log.Info("ThreatProtectionFirewallWhitelistRuleDisable");

                _nDivertControl.ThreatProtectionFirewallWhitelistRuleDisable();

                _log.Info("ThreatProtectionFirewallWhitelistRuleDisable finished");
            }, "Failed to execute ThreatProtectionFirewallWhitelistRuleDisable");

        /// <summary>
        /// Same query pattern as IsMeshnetLayersEnabled: false during shutdown, and Deinitialize in
        /// finally.
        /// </summary>
        public bool IsThreatProtectionFirewallWhitelistRuleEnabled()
        {
            lock (_instanceLock)
            {
                try
                {
                    bool isEnabled = _nDivertControl.IsThreatProtectionFirewallWhitelistRuleEnabled();
                    return isEnabled;
                }
                catch (NDivertException e) when (e.IsSystemShutdownInProgressException())
                {
                    return false;
                }
                finally
                {
                    Deinitialize();
                }
            }
        }

        /// <summary>
        /// Disables without checking the current state; errors abort the transaction and are
        /// rethrown by ExecuteInTransaction.
        /// </summary>
        public void DisableInternetKillSwitch() =>
            ExecuteInTransaction(() =>
            {
                _log.Info("Disabling InternetKillSwitch");
                _nDivertControl.DisableInternetKillSwitch();
                _log.Info("Disabling InternetKillSwitch finished");
            }, "Failed to disable InternetKillSwitch");

        /// <summary>
        /// Forwards to EnableInternetKillSwitch, which already turns off an active kill switch
        /// before enabling the new settings.
        /// </summary>
        public void ReapplyInternetKillSwitch(IEnumerable<string> whitelistedAppsExecutables, IEnumerable<string> whitelistedInterfaces, IPAddress[] whitelistedIps, bool allowIncomingConnections = false)
            => EnableInternetKillSwitch(whitelistedAppsExecutables, whitelistedInterfaces, whitelistedIps, allowIncomingConnections);

        /// <summary>
        /// Same steps as EnableInternetKillSwitch, applied to the leak block: turn it off if on,
        /// resolve interface names to LUIDs, convert IPs, enable, all in one transaction.
        /// </summary>
        public void EnableLeakBlock(IEnumerable<string> whitelistedAppsExecutables, IEnumerable<string> whitelistedInterfaces, IPAddress[] whitelistedIps, bool allowIncomingConnections = false)
            => ExecuteInTransaction(() =>
            {
                _log.Info("EnableLeakBlock start");
                if (_nDivertControl.IsLeakBlockEnabled())
                {
                    _nDivertControl.DisableLeakBlock();
                }

                string[] whitelistedApps = whitelistedAppsExecutables.ToArray();
                string[] whitelistedLuids = whitelistedInterfaces.ToArray();
                long[] allowedLuids = GetAdaptersLuids(whitelistedLuids);
                uint[] whitelistedIPs = whitelistedIps.ConvertToUintArray();

                _log.Info($"EnableLeakBlock. Whitelisted interface: {string.Join(",", whitelistedLuids)} - found {allowedLuids.Length} LUIDs. Whitelisted {whitelistedIps.Length} IPs");
                _log.Debug($"EnableLeakBlock. Whitelisted apps: " + string.Join(", ", whitelistedApps));

                _nDivertControl.EnableLeakBlock(whitelistedApps, allowedLuids, whitelistedIPs, allowIncomingConnections);
                _log.Info("EnableLeakBlock finished");
            }, "Failed to EnableLeakBlock");

        /// <summary>
        /// Inline transaction like DisableSplitTunneling. The finished message is logged before
        /// commit, so it appears even when CommitTransaction then throws and the transaction is
        /// aborted.
        /// </summary>
        public void DisableLeakBlock()
        {
            lock (_instanceLock)
            {
                try
                {
                    _nDivertControl.BeginTransaction();
                    _log.Info("Disabling leak block");
                    _nDivertControl.DisableLeakBlock();
                    _log.Info("Disabling leak block finished");
                    _nDivertControl.CommitTransaction();
                }
                catch (NDivertException e) when (e.IsSystemShutdownInProgressException())
                {
                    // no need for logging
                }
                catch (Exception e)
                {
                    _nDivertControl.AbortTransaction();
                    _log.ErrorException("Failed to Disable leak block", e);
                    throw;
                }
                finally
                {
                    Deinitialize();
                }
            }
        }

        /// <summary>
        /// Forwards to EnableLeakBlock, which turns off an active leak block before applying the
        /// new lists.
        /// </summary>
        public void ReapplyLeakBlock(IEnumerable<string> whitelistedAppsExecutables, IEnumerable<string> whitelistedInterfaces, IPAddress[] whitelistedIps, bool allowIncomingConnections = false)
            => EnableLeakBlock(whitelistedAppsExecutables, whitelistedInterfaces, whitelistedIps, allowIncomingConnections);

        /// <summary>
        /// Same query pattern as IsMeshnetLayersEnabled, applied to the leak block.
        /// </summary>
        public bool IsLeakBlockEnabled()
        {
            lock (_instanceLock)
            {
                try
                {
                    bool isLeakBlockEnabled = _nDivertControl.IsLeakBlockEnabled();
                    return isLeakBlockEnabled;
                }
                catch (NDivertException e) when (e.IsSystemShutdownInProgressException())
                {
                    return false;
                }
                finally
                {
                    Deinitialize();
                }
            }
        }

        /// <summary>
        /// The temporary leak block has its own enabled check, disable and enable calls on the
        /// driver. It is handled apart from the normal leak block but with identical list
        /// preparation.
        /// </summary>
        public void EnableTemporaryLeakBlock(IEnumerable<string> whitelistedAppsExecutables, IEnumerable<string> whitelistedInterfaces, IPAddress[] whitelistedIps, bool allowIncomingConnections = false)
            => ExecuteInTransaction(() =>
            {
                _log.Info("TemporaryLeakBlock start");
                if (_nDivertControl.IsTemporaryLeakBlockEnabled())
                {
                    _nDivertControl.DisableTemporaryLeakBlock();
                }

                string[] whitelistedApps = whitelistedAppsExecutables.ToArray();
                string[] whitelistedLuids = whitelistedInterfaces.ToArray();
                long[] allowedLuids = GetAdaptersLuids(whitelistedLuids);
                uint[] whitelistedIPs = whitelistedIps.ConvertToUintArray();

                _log.Info($"TemporaryLeakBlock. Whitelisted interface: {string.Join(",", whitelistedLuids)} - found {allowedLuids.Length} LUIDs. Whitelisted {whitelistedIps.Length} IPs");
                _log.Debug($"TemporaryLeakBlock. Whitelisted apps: " + string.Join(", ", whitelistedApps));

                _nDivertControl.EnableTemporaryLeakBlock(whitelistedApps, allowedLuids, whitelistedIPs, allowIncomingConnections);
                _log.Info("TemporaryLeakBlock finished");
            }, "Failed to Enable TemporaryLeakBlock");

        /// <summary>
        /// Disables unconditionally inside a transaction; no finished message is logged.
        /// </summary>
        public void DisableTemporaryLeakBlock() =>
            ExecuteInTransaction(() =>
            {
                _log.Info("Disabling TemporaryLeakBlock");
                _nDivertControl.DisableTemporaryLeakBlock();
            }, "Failed to DisableTemporaryLeakBlock");

        /// <summary>
        /// Queries the driver, then calls Deinitialize and returns the value read; errors from the
        /// query reach the caller directly.
        /// </summary>
        public bool IsTemporaryLeakBlockEnabled()
        {
            lock (_instanceLock)
            {
                bool isLeakBlockEnabled = _nDivertControl.IsTemporaryLeakBlockEnabled();
                Deinitialize();
                return isLeakBlockEnabled;
            }
        }

        /// <summary>
        /// Enables the LAN block only when the driver reports it off, so a repeat call changes
        /// nothing. A layer-already-registered error is first aborted and logged as an error by
        /// ExecuteInTransaction, then caught here, logged at Info and not rethrown. Other errors
        /// propagate.
        /// </summary>
        public void LocalNetworkBlockEnable()
        {
            try
            {
                ExecuteInTransaction(() =>
                    {
                        _log.Info("Enabling LocalNetworkBlock");
                        if (!_nDivertControl.IsLocalNetworkBlockEnabled())
                        {
                            _nDivertControl.LocalNetworkBlockEnable();
                        }

                        _log.Info("LocalNetworkBlock enabled");
                    }, "Failed enable LAN block");
            }
            catch (NDivertException e) when (e.IsLayerAlreadyRegisteredException())
            {
                _log.Info("Local network already blocked, exception ignored");
            }
        }

        /// <summary>
        /// Disables without first asking whether the block is on.
        /// </summary>
        public void LocalNetworkBlockDisable() => ExecuteInTransaction(() =>
            {
                _log.Info("Disabling LocalNetworkBlock");
                _nDivertControl.LocalNetworkBlockDisable();
            }, "Failed to disable LocalNetworkBlock");

        /// <summary>
        /// Reads the flag, calls Deinitialize, then returns. An exception from the query reaches
        /// the caller before Deinitialize is reached.
        /// </summary>
        public bool IsInternetKillSwitchEnabled()
        {
            lock (_instanceLock)
            {
                bool isKillSwitchEnabled = _nDivertControl.IsInternetKillswitchEnabled();
                Deinitialize();
                return isKillSwitchEnabled;
            }
        }

        /// <summary>
        /// Same plain query pattern as IsInternetKillSwitchEnabled, applied to the local network
        /// block.
        /// </summary>
        public bool IsLocalNetworkBlockEnabled()
        {
            lock (_instanceLock)
            {
                bool isLocalNetworkBlockEnabled = _nDivertControl.IsLocalNetworkBlockEnabled();
                Deinitialize();
                return isLocalNetworkBlockEnabled;
            }
        }

        /// <summary>
        /// Obtains a list of LUIDs from the windows
        /// </summary>
        private long[] GetAdaptersLuids(string[] whitelistedInterfaces)
        {
            // Called only from ExecuteInTransaction actions, so it runs under the lock. Each name
            // is resolved in order and all results are concatenated, keeping duplicates, and an
            // empty input gives an empty array. Example: names A and B resolving to [5] and [7, 9]
            // give [5, 7, 9].
            string[] interfaces = whitelistedInterfaces.ToArray();

            List<long> interfaceLuids = new List<long>();

            foreach (var @interface in interfaces)
            {
                interfaceLuids.AddRange(_nDivertControl.GetAdapterLuidArray(@interface));
            }

            return interfaceLuids.ToArray();
        }

        private void CreateGroupAndAddApps(IpAddressConfiguration ipAddressConfiguration, IEnumerable<AppInfo> appList,
                                           Byte? mainRuleWeight)
        {
            lock (_instanceLock)
            {
                _log.Info("CreateGroupAndAddApps");
                Guid groupHandle = _nDivertControl.GroupCreate();
                _log.Info($"Created new group {groupHandle} : {ipAddressConfiguration}");

                _nDivertControl.GroupSetRule(groupHandle,
                                             NDivertGroupRule.CreateModifyBindAddressRule(ipAddressConfiguration));

                foreach (var appInfo in appList)
                {
                    _log.Info($"Adding app ({appInfo.AppType}) {appInfo.Path} {appInfo.StartupArgs} to group {groupHandle}");
                    if (appInfo.AppType == AppType.Native)
                    {
                        _nDivertControl.GroupAddExecutable(groupHandle, appInfo.Path);
                    }
                    else
                    {
                        _nDivertControl.GroupAddExecutableWithCommandline(groupHandle, appInfo.Path, appInfo.StartupArgs);
                    }
                }

                // Adds high weight to intercept packet first
                if (mainRuleWeight != null)
                {
                    _nDivertControl.GroupSetWeight(groupHandle, mainRuleWeight.Value);
                }
            }
        }

        private void CreateDefaultGroupRules(IpAddressConfiguration ipAddressConfiguration)
        {
            lock (_instanceLock)
            {
                _log.Info("CreateDefaultGroupRules");
                Guid groupHandle = _nDivertControl.GroupGetDefaultHandle();
                _log.Info($"Default group handle {groupHandle} with configuration {ipAddressConfiguration}");
                _nDivertControl.GroupSetRule(groupHandle,
                                             NDivertGroupRule.CreateModifyBindAddressRule(ipAddressConfiguration));
                _nDivertControl.GroupSetWeight(groupHandle, 0);
            }
        }

        /// <summary>
        /// Shared wrapper for state changes. It begins a transaction, runs the action and commits.
        /// A shutdown-in-progress error is swallowed silently with neither commit nor abort. Any
        /// other error, whether from BeginTransaction, the action or CommitTransaction, aborts,
        /// logs onErrorMessage with the exception and rethrows. Deinitialize runs in finally on
        /// every path.
        /// </summary>
        private void ExecuteInTransaction(Action action, string onErrorMessage)
        {
            lock (_instanceLock)
            {
                try
                {
                    _nDivertControl.BeginTransaction();
                    action.Invoke();
                    _nDivertControl.CommitTransaction();
                }
                catch (NDivertException e) when (e.IsSystemShutdownInProgressException())
                {
                    // no need for logging
                }
                catch (Exception e)
                {
                    _nDivertControl.AbortTransaction();
                    _log.ErrorException(onErrorMessage, e);
                    throw;
                }
                finally
                {
                    Deinitialize();
                }
            }
        }

        /// <summary>
        /// Specific bindAddress value (of driver callback) determines, if VPN should be bypassed or not, and for which application
        /// VpnEnabledForApps + vpn ConfigValue => 0 (disable VPN for apps)
        /// VpnEnabledForApps + local ConfigValue => 1 (enable VPN for apps) ==> logic is reversed in the driver
        /// </summary>
        private static bool SplitTunnelingModeToBoolConverter(SplitTunnelingMode mode)
        {
            // VpnDisabledForApps maps to true and VpnEnabledForApps to false. Any other value
            // throws ArgumentOutOfRangeException, which in EnableSplitTunneling aborts the
            // transaction and is rethrown. The result reaches SplitEnable as its disableVpnForApps
            // argument.
            switch (mode)
            {
                case SplitTunnelingMode.VpnDisabledForApps:
                    return true;

                case SplitTunnelingMode.VpnEnabledForApps:
                    return false;

                default:
                    throw new ArgumentOutOfRangeException(nameof(mode));
            }
        }
    }
}
