/*
 * Supplies the notification-center subscription tags that depend on threat protection. It asks for
 * the "tp-off" tag when the feature is available but its service is not in the Enabled state, and
 * for no tags otherwise. Availability is awaited first, and ServiceState is read only when that
 * check succeeds. Any exception from either check is logged and becomes an empty tag list, so
 * failures never reach the caller.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Abstract.Log.Logging;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.ThreatProtection;

namespace LorbeRel.Infrastructure.NotificationCenter.NotificationCenterTagProviders
{
    public class ThreatProtectionTagProvider : INotificationCenterTagProvider
    {
        private readonly IAppSettingsManager _appSettingsManager;
        private readonly IThreatProtectionFeature _threatProtectionFeature;
        private readonly IThreatProtectionAvailabilityCheck _threatProtectionAvailabilityCheck;
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();

        public ThreatProtectionTagProvider(
            IAppSettingsManager appSettingsManager,
            IThreatProtectionFeature threatProtectionFeature,
            IThreatProtectionAvailabilityCheck threatProtectionAvailabilityCheck)
        {
            _appSettingsManager = appSettingsManager;
            _threatProtectionFeature = threatProtectionFeature;
            _threatProtectionAvailabilityCheck = threatProtectionAvailabilityCheck;
        }

        public async Task<string[]> GetTagsToSubscribe()
        {
            try
            {
                if (await _threatProtectionAvailabilityCheck.IsAvailable(CancellationToken.None)
                    && _threatProtectionFeature.ServiceState != LorbeRel.Core.Models.ThreatProtection.ThreatProtectionServiceState.Enabled)
                {
                    return new string[] { "tp-off" };
                }

                // An empty array rather than null signals no tags, the same shape the failure path
                // returns.
                return new string[0];

            }
            catch (Exception e)
            {
                _log.ErrorException("Failed to get all tags to subscribe", e);
                return new string[0];
            }
        }
    }
}
