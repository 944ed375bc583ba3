/*
 * Decides whether threat protection should be shown and whether it can be used. It combines the
 * threat protection feature flag, deprecation flags from two feature configurations, and whether
 * the current user has the CyberSec service. Menu visibility ignores deprecation. Availability
 * also requires that neither threat protection nor the app is deprecated. The user is consulted
 * only after the config flags pass.
 */
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Network;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Core.Models;
using LorbeRel.Core.Models.Users.Contracts;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;

namespace LorbeRel.Application.Core.Services.ThreatProtection
{
    public class ThreatProtectionAvailabilityCheck : IThreatProtectionAvailabilityCheck
    {
        private readonly IThreatProtectionFeatureConfig _tpFeatureConfig;
        private readonly IFeatureConfigFacade _vpnFeatureConfig;
        private readonly ICrashReporting _crashReporting;
        private readonly LorbeRel.Core.Models.Users.CurrentUser _currentUser;
        private readonly ILog _logger = LogProvider.GetLogger("ThreatProtection");

        public ThreatProtectionAvailabilityCheck(
            LorbeRel.Core.Models.Users.CurrentUser currentUser,
            IThreatProtectionFeatureConfig tpFeatureConfig,
            IFeatureConfigFacade vpnFeatureConfig,
            ICrashReporting crashReporting)
        {
            _tpFeatureConfig = tpFeatureConfig;
            _vpnFeatureConfig = vpnFeatureConfig;
            _currentUser = currentUser;
            _crashReporting = crashReporting;
        }

        public async Task<bool> IsMenuVisible(CancellationToken ct = default)
        {
            // The flag is checked first so the user lookup is skipped when the feature is off;
            // deprecation is not considered here, so a deprecated feature can still show its menu.
            if (!await _tpFeatureConfig.IsThreatProtectionEnabled(ct)) return false;
            
            return ThreatProtectionServiceEnabled();
        }

        public async Task<bool> IsAvailable(CancellationToken ct = default)
        {
            // Because && short-circuits, IsDeprecated is awaited only when the feature is enabled.
            // Example: enabled true and deprecated false leaves the user service check to decide;
            // enabled false returns false with no deprecation query.
            var isAvailable =
                await _tpFeatureConfig.IsThreatProtectionEnabled(ct)
                && !await IsDeprecated(ct);
            
            if (!isAvailable) return false;
            
            return ThreatProtectionServiceEnabled();
        }

        public async Task<bool> IsDeprecated(CancellationToken ct = default)
        {
            // A true threat protection result returns without querying the app-wide flag; the
            // result is true if either is deprecated.
            var isThreatProtectionDeprecated = await _tpFeatureConfig.IsThreatProtectionDeprecated(ct);
            if (isThreatProtectionDeprecated) return true;
            var isApplicationDeprecated = await _vpnFeatureConfig.IsAppDeprecated(ct);

            return isApplicationDeprecated;
        }
        
        /// <summary>
        /// The user is read on each call, so service changes show up at the next check.
        /// </summary>
        private bool ThreatProtectionServiceEnabled() => _currentUser.User().ServiceIsAvailable(ServiceType.CyberSec);
    }
}
