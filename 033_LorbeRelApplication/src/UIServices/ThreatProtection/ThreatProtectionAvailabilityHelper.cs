/*
 * Decides whether threat protection may start, and tracks availability so that change events are
 * published only when a result changes. CanStartTP combines the caller's permission, two settings
 * sources, the availability check and the current VPN connection. UpdateAvailability and
 * UpdateVulnerabilityDetectionAvailability keep the last result in nullable caches, where null
 * means no result yet. Their events are published without awaiting them.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Core.Messages.Application;
using LorbeRel.Core.Messages.ThreatProtection;
using LorbeRel.Core.Models.Notifications.ThreatProtection;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Shared;
using SdkVpnState = LorbeRel.Core.Models.Vpn.VpnState;

namespace LorbeRel.Application.UIServices.ThreatProtection
{
    public class ThreatProtectionAvailabilityHelper : IThreatProtectionAvailabilityHelper
    {
        private readonly IVpnConnectionStateService _vpnConnectionStateService;
        private readonly IAppSettingsManager _appSettingsManager;
        private readonly IThreatProtectionUserSettingsHelper _threatProtectionUserSettingsHelper;
        private readonly IThreatProtectionAvailabilityCheck _availabilityChecker;
        private readonly IEventFacade _eventFacade;
        /// <summary>
        /// Null until the first UpdateAvailability; afterwards it holds the last IsAvailable
        /// result.
        /// </summary>
        private bool? _threatProtectionAvailableCache;
        /// <summary>
        /// Null until the first vulnerability check; afterwards it holds the last result.
        /// </summary>
        private bool? _vulnerabilityDetectionAvailableCache;

        public ThreatProtectionAvailabilityHelper(IVpnConnectionStateService vpnConnectionStateService,
            IAppSettingsManager appSettingsManager,
            IThreatProtectionUserSettingsHelper threatProtectionUserSettingsHelper,
            IThreatProtectionAvailabilityCheck availabilityChecker,
            IEventFacade eventFacade)
        {
            _vpnConnectionStateService = vpnConnectionStateService;
            _appSettingsManager = appSettingsManager;
            _threatProtectionUserSettingsHelper = threatProtectionUserSettingsHelper;
            _availabilityChecker = availabilityChecker;
            _eventFacade = eventFacade;
        }

        public async Task<bool> CanStartTP(bool userCanUseThreatProtection, CancellationToken ct = default)
        {
            SettingsDto settings = _appSettingsManager.Get();
            var tpEnabledInSettings = await _threatProtectionUserSettingsHelper.IsThreatProtectionEnabled();
            var tpEnabledWhenConnected = settings.IsThreatProtectionTurnOffByConnection;
            VpnConnectionState state = _vpnConnectionStateService.CurrentState;

            // Blocks start in any VPN state other than Disconnected when the active protocol is
            // one of the two listed. If the server, its info or the protocol is null, the pattern
            // does not match and nothing is blocked.
            var needsDisconnect = state.State != SdkVpnState.Disconnected
                && state.ActiveServer?.ServerConnectRelatedInfo?.CurrentVpnProtocol
                    is VpnProtocol.NlValsaLia or VpnProtocol.Calrorio;

            // Either the user setting or the connection-related app setting is enough. Because &&
            // short-circuits, IsAvailable is awaited only when the earlier conditions hold, and
            // the VPN check is applied last.
            return userCanUseThreatProtection && (tpEnabledInSettings || tpEnabledWhenConnected)
                   && await _availabilityChecker.IsAvailable()
                   && !needsDisconnect;
        }

        public async Task UpdateAvailability()
        {
            var isAvailable = await _availabilityChecker.IsAvailable();
            // The first call publishes ThreatProtectionAvailabilityChanged once, whatever the
            // value. The comparison below then sees equal values, so nothing else is published on
            // that call.
            if (_threatProtectionAvailableCache is null)
            {
                _threatProtectionAvailableCache = isAvailable;
                _ = _eventFacade.Publish(new ThreatProtectionAvailabilityChanged()).SafeIgnore();
            }

            // On a change, for example cached true and now false, both FeatureAvailabilityChanged
            // (on the UI thread) and ThreatProtectionAvailabilityChanged are published before the
            // cache takes the new value.
            if (_threatProtectionAvailableCache != isAvailable)
            {
                _ = _eventFacade.PublishOnUIThreadAsync(new FeatureAvailabilityChanged()).SafeIgnore();
                _ = _eventFacade.Publish(new ThreatProtectionAvailabilityChanged()).SafeIgnore();
                _threatProtectionAvailableCache = isAvailable;
            }

            await UpdateVulnerabilityDetectionAvailability();
        }

        public async Task UpdateVulnerabilityDetectionAvailability()
        {
            var isAvailable = await _availabilityChecker.IsVulnerabilityDetectionAvailable();
            // A bool never equals a null cache, so the first call always publishes; later calls
            // publish only on a change.
            if (isAvailable != _vulnerabilityDetectionAvailableCache)
            {
                _vulnerabilityDetectionAvailableCache = isAvailable;
                _ = _eventFacade.Publish(new VulnerabilityDetectionAvailabilityChanged() { Available = isAvailable }).SafeIgnore();
            }
        }
    }
}
