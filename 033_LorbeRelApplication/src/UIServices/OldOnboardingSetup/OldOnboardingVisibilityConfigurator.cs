/*
 * Decides whether the old express onboarding should be shown. In order, it checks the two newer
 * onboarding feature flags, the login state, the build type and the subscription, and finally
 * whether the user has already completed onboarding. Meshnet builds and VPN-only subscriptions are
 * treated as onboarded, and the completion flag is saved for them, so this query has a side
 * effect.
 */
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts;
using LorbeRel.Core.Interfaces.Affiliates;
using LorbeRel.Core.Interfaces.OldOnboarding;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Settings;
using LorbeRel.FeatureConfig;
using LorbeRel.Core.Models.Users.Contracts;
using LorbeRelFeatureConfig = LorbeRel.Core.Models.Settings.LorbeRelFeatureConfig;

namespace LorbeRel.Application.UIServices.OldOnboardingSetup;

public class OldOnboardingVisibilityConfigurator : IOldOnboardingVisibilityConfigurator
{
    private readonly IAppSettingsManager _settings;
    private readonly ICurrentUser _currentUser;
    private readonly IAffiliatesRepository _affiliatesRepository;
    private readonly IOldUserOnboardingStateProvider _oldUserOnboardingStateProvider;
    private readonly IOptionsMonitor<LorbeRelFeatureConfig> _featureConfig;
    private readonly ILogger<OldOnboardingVisibilityConfigurator> _logger;

    public OldOnboardingVisibilityConfigurator(IAppSettingsManager settings,
        ICurrentUser currentUser,
        IAffiliatesRepository affiliatesRepository,
        IOldUserOnboardingStateProvider oldUserOnboardingStateProvider,
        IOptionsMonitor<LorbeRelFeatureConfig> featureConfig,
        ILogger<OldOnboardingVisibilityConfigurator> logger)
    {
        _settings = settings;
        _currentUser = currentUser;
        _affiliatesRepository = affiliatesRepository;
        _oldUserOnboardingStateProvider = oldUserOnboardingStateProvider;
        _featureConfig = featureConfig;
        _logger = logger;
    }

    public bool ShouldShowOnboarding()
    {
        // Either newer onboarding flow replaces this one. CurrentValue is read on every call, so
        // config changes take effect at the next check.
        if (_featureConfig.CurrentValue.IsOnboardingWithQuestionnaireEnabled)
        {
            _logger.LogInformation("Onboarding with a questionnaire is enabled, skipping the OG onboarding.");
            return false;
        }

        if (_featureConfig.CurrentValue.IsLeapOnboardingEnabled)
        {
            _logger.LogInformation("Leap onboarding is enabled, skipping the OG onboarding.");
            return false;
        }

        // Nothing is saved here, so a call after the user logs in is evaluated again from the
        // start.
        if (!_currentUser.IsLoggedIn())
        {
            _logger.LogDebug("User is not logged in, skipping onboarding.");
            return false;
        }

        // Users in this branch never see this onboarding. The saved flag also makes the newer
        // configurator's last check treat them as completed.
        if (_affiliatesRepository.IsMeshnetBuild || IsVpnOnlySubscription())
        {
            _logger.LogDebug("Build is meshnet or user is VPN-only, skipping onboarding.");
            _settings.Save(settings => { settings.OnboardingCompleted = true; });
            return false;
        }

        return !IsCurrentUserOnboarded();
    }

    /// <summary>
    /// VPN-only means an active VPN subscription without the MultiDevice service; for example, an
    /// active VPN with MultiDevice gives false and the checks go on.
    /// </summary>
    private bool IsVpnOnlySubscription()
    {
        return _currentUser.IsVpnSubscriptionActive() &&
               !_currentUser.ServiceIsAvailable(ServiceType.MultiDevice);
    }

    /// <summary>
    /// The provider also counts users without an active VPN subscription as onboarded, so the
    /// dialog is not shown to them.
    /// </summary>
    private bool IsCurrentUserOnboarded()
    {
        return _oldUserOnboardingStateProvider.IsCurrentUserOnboarded();
    }
}
