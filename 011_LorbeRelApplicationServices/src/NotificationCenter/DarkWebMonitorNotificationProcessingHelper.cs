/*
 * Holds the two eligibility checks that both dark web monitor processors run before acting on a
 * payload. The feature check passes only when both the feature-configuration flag and the user's
 * settings toggle are on. The email check passes only when the payload carries a non-empty
 * breached email that the dark web monitor manager matches to an existing subscription. Whenever a
 * check returns false, it logs the reason at debug level.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.DarkWebMonitor;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.NotificationCenter.Contracts;
using Microsoft.Extensions.Logging;

namespace LorbeRel.Application.Services.NotificationCenter;

internal class DarkWebMonitorNotificationProcessingHelper : IDarkWebMonitorNotificationProcessingHelper
{
    private readonly IFeatureConfigFacade _featureConfigFacade;
    private readonly ILogger<DarkWebMonitorNotificationProcessingHelper> _logger;
    private readonly IDarkWebMonitorManager _darkWebMonitorManager;
    private readonly IAppSettingsManager _settingsManager;

    public DarkWebMonitorNotificationProcessingHelper(
        IFeatureConfigFacade featureConfigFacade,
        ILogger<DarkWebMonitorNotificationProcessingHelper> logger,
        IDarkWebMonitorManager darkWebMonitorManager,
        IAppSettingsManager settingsManager
    )
    {
        _featureConfigFacade = featureConfigFacade;
        _logger = logger;
        _darkWebMonitorManager = darkWebMonitorManager;
        _settingsManager = settingsManager;
    }

    public async Task<bool> IsDarkWebMonitorEnabled()
    {
        var isDwmEnabledInFeatureConfig = await _featureConfigFacade.IsDarkWebMonitorEnabled(
            default
        );
        // `&&` short-circuits, so the settings are read only when feature configuration allows the
        // feature.
        if (isDwmEnabledInFeatureConfig && _settingsManager.Get().DarkWebMonitorEnabled)
        {
            return true;
        }

        // The reason names feature configuration whenever that flag is off. When both the flag and
        // the toggle are off, only feature configuration is reported.
        _logger.LogDebug(
            "Notification ignored: {reason}",
            !isDwmEnabledInFeatureConfig ? "Dark Web Monitor is disabled via FeatureConfig" : "Dark Web Monitor is disabled via toggle"
        );

        return false;
    }

    public async Task<bool> IsEmailValid(NotificationCenterPayload payload)
    {
        var breachedEmail = payload.Message?.Data?.Event?.Attributes?.BreachedEmail;
        // A null or empty email returns false without calling the manager. Otherwise a null
        // subscription for that email also returns false.
        if (
            !string.IsNullOrEmpty(breachedEmail)
            &&
            (await _darkWebMonitorManager.GetSubscriptionByEmail(breachedEmail)) != null
        )
        {
            return true;
        }

        // The second reason includes the email text itself in the debug log.
        _logger.LogDebug(
            "Notification ignored: {reason}",
            string.IsNullOrEmpty(breachedEmail)
                ? "breached email is not provided in the payload."
                : $"{breachedEmail} does not match any of the DarkWebMonitor subscriptions"
        );
        return false;
    }
}
