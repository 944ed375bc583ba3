/*
 * Reports the single tag "tp-off" when threat protection is available but not running and the user
 * allows anonymous data. In every other case, including any exception from the checks, it reports
 * no tags.
 */
using System;
using System.Threading.Tasks;
using LorbeRel.Core.Abstract.Log.Logging;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.ThreatProtection;

namespace LorbeRel.Infrastructure.NotificationCenter
{
    public class ThreatProtectionTagProvider : INotificationCenterTagProvider
    {
        private readonly IAppSettingsManager _appSettingsManager;
        private readonly IThreatProtectionAvailabilityCheck _threatProtectionAvailabilityCheck;
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();
        private readonly IThreatProtectionService _threatProtectionService;

        public ThreatProtectionTagProvider(IAppSettingsManager appSettingsManager,
            IThreatProtectionService threatProtectionService,
            IThreatProtectionAvailabilityCheck threatProtectionAvailabilityCheck)
        {
            _appSettingsManager = appSettingsManager;
            _threatProtectionService = threatProtectionService;
            _threatProtectionAvailabilityCheck = threatProtectionAvailabilityCheck;
        }

        public async Task<string[]> GetTagsToSubscribe()
        {
            try
            {
                // Because of short-circuit evaluation, IsRunning and the settings are read only
                // after the awaited availability check returns true.
                if (await _threatProtectionAvailabilityCheck.IsAvailable() && !_threatProtectionService.IsRunning &&
                    _appSettingsManager.Get().CanSendAnonymousData)
                {
                    return new[] {"tp-off"};
                }
            }
            catch (Exception e)
            {
                _log.ErrorException("Failed to get all tags to subscribe", e);
            }

            // An empty array, rather than null, comes back both when the conditions fail and after
            // a logged exception.
            return new string[0];
        }
    }
}
