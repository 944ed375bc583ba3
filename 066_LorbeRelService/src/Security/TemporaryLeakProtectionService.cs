/*
 * Applies a temporary leak block that lets through caller-supplied apps plus the configured
 * whitelist, allows only the Valsalia adapter, and removes the block once the VPN reports
 * Connected or at shutdown. _enabled records that this instance turned the block on. The state
 * handler disables only when it is set, while shutdown disables whenever the manager reports the
 * block on. Failures in enabling or disabling are logged and sent to crash reporting, never thrown
 * to the caller.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Liberation.PacketDivert;
using LorbeRel.Core.Common;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Service.Contracts.Interfaces.Security;
using LorbeRel.Service.KillSwitch;
using LorbeRel.Service.Meshnet;
using LorbeRel.Service.Settings;
using VpnState = Liberation.Vpn.VPN.VpnState;
using LorbeRel.Service.Contracts.Interfaces.Whitelist;

namespace LorbeRel.Service.Security
{
    public class TemporaryLeakProtectionService : ITemporaryLeakProtectionService, IBeforeShutdown
    {
        private readonly IPacketDivertManager _packetDivertManager;
        private readonly IWhitelistedAppsProvider _whitelistedAppsProvider;
        private readonly ICrashReporting _crashReporting;
        private readonly SettingsManager _settings;
        private readonly ILogger _log;
        private readonly IDerpServersRepository _derpServersRepository;
        /// <summary>
        /// Set after a successful enable, and cleared only when a disable actually runs and
        /// succeeds.
        /// </summary>
        private bool _enabled;

        public TemporaryLeakProtectionService(
            IPacketDivertManager packetDivertManager,
            IWhitelistedAppsProvider whitelistedAppsProvider,
            ICrashReporting crashReporting,
            SettingsManager settings,
            IDerpServersRepository derpServersRepository,
            ILogger<TemporaryLeakProtectionService> log)
        {
            _packetDivertManager = packetDivertManager;
            _whitelistedAppsProvider = whitelistedAppsProvider;
            _crashReporting = crashReporting;
            _settings = settings;
            _derpServersRepository = derpServersRepository;
            _log = log;
        }

        /// <summary>
        /// Any state other than Connected is ignored, so the block persists through connecting and
        /// disconnected states.
        /// </summary>
        public void TemporaryLeakProtectionVpnStateHandler(VpnState vpnState)
        {
            if (_enabled && vpnState == VpnState.Connected)
            {
                DisableTemporaryLeakProtection();
            }
        }

        public void EnableTemporaryLeakProtection(string[] additionalWhitelistedApps)
        {
            try
            {
                // If the block is already on, this returns without setting _enabled, so the
                // Connected handler will not remove that block.
                if (_packetDivertManager.IsTemporaryLeakBlockEnabled())
                {
                    return;
                }

                // Extra apps come first, followed by the configured ones; duplicates are passed
                // through unchanged.
                var whitelistedApps = additionalWhitelistedApps.Concat(_whitelistedAppsProvider.GetWhitelistedApps());
                _packetDivertManager.EnableTemporaryLeakBlock(whitelistedApps,
                                                              new[] { Consts.ValsaliaAdapterName },
                                                              _derpServersRepository.Get(20),
                                                              _settings.GetAllowIncomingConnection());
                // Reached only when EnableTemporaryLeakBlock did not throw.
                _enabled = true;
            }
            catch (Exception e)
            {
                _log.LogError(e, "Failed to Enable TemporaryLeakBlock");
                _crashReporting.SendException(e);
            }
        }

        public Task OnBeforeShutdown(CancellationToken ct)
        {
            DisableTemporaryLeakProtection();
            return Task.CompletedTask;
        }

        private void DisableTemporaryLeakProtection()
        {
            try
            {
                // When the manager reports the block off, _enabled keeps its current value.
                if (!_packetDivertManager.IsTemporaryLeakBlockEnabled())
                {
                    return;
                }

                _packetDivertManager.DisableTemporaryLeakBlock();
                _enabled = false;
            }
            catch (Exception e)
            {
                _log.LogError(e, "Failed to Disable TemporaryLeakBlock");
                _crashReporting.SendException(e);
            }
        }
    }
}
