/*
 * Decides whether threat protection should be shown or usable by combining two feature
 * configurations with the current user's service subscription. IsAvailable requires the feature to
 * be enabled, not deprecated by either the threat protection config or the app-level config, and
 * the user's service to be available. Tray visibility needs only the first two conditions. Each
 * check stops at the first condition that decides the result.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Core.Models.Users.Contracts;

namespace LorbeRel.Application.UIServices.ThreatProtection
{
    public class ThreatProtectionAvailabilityCheck : IThreatProtectionAvailabilityCheck
    {
        private readonly IThreatProtectionFeatureConfig _tpFeatureConfig;
        private readonly IFeatureConfigFacade _vpnFeatureConfig;
        private readonly ICurrentUser _currentUser;

        public ThreatProtectionAvailabilityCheck(ICurrentUser currentUser, IThreatProtectionFeatureConfig tpFeatureConfig, IFeatureConfigFacade vpnFeatureConfig)
        {
            _tpFeatureConfig = tpFeatureConfig;
            _vpnFeatureConfig = vpnFeatureConfig;
            _currentUser = currentUser;
        }

        /// <summary>
        /// Depends on the enabled flag alone, so the menu can show while IsAvailable is false, for
        /// example for a deprecated feature or a user without the service.
        /// </summary>
        public async Task<bool> IsMenuVisible(CancellationToken ct = default) =>
            await _tpFeatureConfig.IsThreatProtectionEnabled(ct);

        public async Task<bool> IsAvailable(CancellationToken ct = default)
        {
            // The config checks run first; the user check runs only when the feature is enabled
            // and not deprecated.
            if (await IsThreatProtectionDisabledOrDeprecated(ct))
            {
                return false;
            }

            return ThreatProtectionServiceEnabled();
        }

        public bool IsSubscriptionExpired() => _currentUser.IsServiceSubscriptionExpired(ServiceType.ThreatProtection);

        public bool HasValidSubscription() => _currentUser.ServiceIsAvailable(ServiceType.ThreatProtection);

        public async Task<bool> IsTraySectionVisible(CancellationToken ct = default) =>
            !await IsThreatProtectionDisabledOrDeprecated(ct);

        public async Task<bool> IsVulnerabilityDetectionAvailable(CancellationToken ct = default) =>
            await _tpFeatureConfig.IsVulnerabilityDetectionEnabled(ct);

        public async Task<bool> IsDeprecated(CancellationToken ct = default)
        {
            // The app config is queried only when the threat protection config does not already
            // report deprecation.
            var isDeprecated = await _tpFeatureConfig.IsThreatProtectionDeprecated(ct);

            if (!isDeprecated)
            {
                isDeprecated = await _vpnFeatureConfig.IsAppDeprecated(ct);
            }

            return isDeprecated;
        }

        private async Task<bool> IsThreatProtectionDisabledOrDeprecated(CancellationToken ct = default)
        {
            // The deprecation queries are skipped when the feature is already disabled.
            var isTpDisabled = !await _tpFeatureConfig.IsThreatProtectionEnabled(ct);

            if (!isTpDisabled)
            {
                isTpDisabled = await this.IsDeprecated(ct);
            }

            return isTpDisabled;
        }

        /// <summary>
        /// Same check as HasValidSubscription.
        /// </summary>
        private bool ThreatProtectionServiceEnabled() =>
            _currentUser.ServiceIsAvailable(ServiceType.ThreatProtection);
    }
}
