/*
 * Decides whether the questionnaire onboarding should be shown. It requires the questionnaire flag
 * to be on and the Leap flag off, a logged-in user, a build that is not a meshnet build and an
 * active VPN subscription, and finally that onboarding is not yet marked completed. For meshnet
 * builds it also saves the completion flag.
 */
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using LorbeRel.Core.Interfaces.Affiliates;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Settings;
using Microsoft.Extensions.Logging;
using LorbeRel.FeatureConfig;
using LorbeRelFeatureConfig = LorbeRel.Core.Models.Settings.LorbeRelFeatureConfig;

namespace LorbeRel.Application.UIServices.Onboarding;

public class OnboardingVisibilityConfigurator : IOnboardingVisibilityConfigurator
{
    private readonly IAppSettingsManager _settings;
    private readonly ICurrentUser _currentUser;
    private readonly IAffiliatesRepository _affiliatesRepository;
    private readonly IOptionsMonitor<LorbeRelFeatureConfig> _featureConfig;
    private readonly ILogger<OnboardingVisibilityConfigurator> _logger;

    public OnboardingVisibilityConfigurator(IAppSettingsManager settingsManager,
        ICurrentUser currentUser,
        IAffiliatesRepository affiliatesRepository,
        IOptionsMonitor<LorbeRelFeatureConfig> featureConfig,
        ILogger<OnboardingVisibilityConfigurator> logger)
    {
        _settings = settingsManager;
        _currentUser = currentUser;
        _affiliatesRepository = affiliatesRepository;
        _featureConfig = featureConfig;
        _logger = logger;
    }

    public bool ShouldShowOnboarding()
    {
        // Leap onboarding overrides the questionnaire flag: with both flags on, the result is
        // still false.
        if (_featureConfig.CurrentValue.IsLeapOnboardingEnabled || !_featureConfig.CurrentValue.IsOnboardingWithQuestionnaireEnabled)
        {
            _logger.LogInformation("Onboarding with a questionnaire is disabled, skipping it.");
            return false;
        }

        if (!_currentUser.IsLoggedIn())
        {
            _logger.LogDebug("User is not logged in, skipping onboarding.");
            return false;
        }

        // Unlike the old configurator, VPN-only subscriptions are not excluded here; only meshnet
        // builds are.
        if (_affiliatesRepository.IsMeshnetBuild)
        {
            _logger.LogDebug("Build is meshnet, skipping onboarding.");
            _settings.Save(settings => { settings.OnboardingCompleted = true; });
            return false;
        }

        // Nothing is saved in this case, so the user can still get the onboarding once a
        // subscription becomes active.
        if (!_currentUser.IsVpnSubscriptionActive())
        {
            _logger.LogDebug("User has no active VPN subscriptions, skipping onboarding.");
            return false;
        }

        return !_settings.Get().OnboardingCompleted;
    }
}
