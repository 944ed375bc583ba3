/*
 * Startup step that decides whether Leap onboarding can be passed over. Checks run in order: a
 * skip-onboarding launch argument, a meshnet build, the Leap onboarding feature flag, and an
 * active VPN subscription; each one that applies returns true. Otherwise the stored
 * onboarding-completed flag is returned, and any exception also yields true.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Shell.Abstractions.Startup;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Interfaces.Affiliates;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Settings;
using System;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Application.UIServices.Shell.Startup;
using LorbeRel.FeatureConfig;
using LorbeRelFeatureConfig = LorbeRel.Core.Models.Settings.LorbeRelFeatureConfig;

namespace LorbeRel.Application.UIServices.LeapOnboarding;

public class OnboardingVisibilityHandler : IStartupViewHandler
{
	private readonly IAppSettingsManager _settings;
	private readonly ICurrentUser _currentUser;
	private readonly IAffiliatesRepository _affiliatesRepository;
	private readonly IOptionsMonitor<LorbeRelFeatureConfig> _featureConfig;
	private readonly IStartupArgumentsAccessor _startupArgumentsAccessor;
	private readonly ILogger<OnboardingVisibilityHandler> _logger;

    public OnboardingVisibilityHandler(IAppSettingsManager settingsManager,
		ICurrentUser currentUser,
		IAffiliatesRepository affiliatesRepository,
		IOptionsMonitor<LorbeRelFeatureConfig> featureConfig,
		IStartupArgumentsAccessor startupArgumentsAccessor,
		ILogger<OnboardingVisibilityHandler> logger)
	{
        _settings = settingsManager;
        _currentUser = currentUser;
        _affiliatesRepository = affiliatesRepository;
        _featureConfig = featureConfig;
        _startupArgumentsAccessor = startupArgumentsAccessor;
        _logger = logger;
    }

    public Task<bool> Execute(CancellationToken cancellationToken)
    {
        try
        {
            // The first two skips persist OnboardingCompleted, so the user is treated as onboarded
            // afterwards even when neither condition holds on a later start.
            if (_startupArgumentsAccessor.InitialLaunchArguments.SkipOnboarding)
            {
                _logger.LogInformation("Onboarding skipped because of command-line parameters.");

                _settings.Save(settings =>
                {
                    settings.OnboardingCompleted = true;
                });

                return Task.FromResult(true);
            }

            // Checked after the launch argument, so a skip argument on a meshnet build logs only
            // the first reason.
            if (_affiliatesRepository.IsMeshnetBuild)
            {
                _logger.LogInformation("Build is meshnet, skipping onboarding.");

                _settings.Save(s =>
                {
                    s.OnboardingCompleted = true;
                });

                return Task.FromResult(true);
            }

            // These two skips persist nothing, so a later start with the flag enabled or with a
            // new subscription reaches the stored-flag check again.
            if (!_featureConfig.CurrentValue.IsLeapOnboardingEnabled)
            {
                _logger.LogInformation("Leap onboarding is disabled, skipping it.");
                return Task.FromResult(true);
            }

            if (!_currentUser.IsVpnSubscriptionActive())
            {
                _logger.LogInformation("User has no active VPN subscriptions, skipping onboarding.");
                return Task.FromResult(true);
            }

            // A user who finished onboarding gets true, like the skip paths; one who has not gets
            // false.
            var shouldOnboard = _settings.Get().OnboardingCompleted;
            _logger.LogInformation("User onboarding completed setting value: {OnboardingCompleted}", shouldOnboard);

            return Task.FromResult(shouldOnboard);
        }
        catch (Exception ex)
        {
            // Errors give the same true result as the skip paths.
            _logger.LogErrorReport(ex, "Skipping onboarding because of error: {ex}");
            return Task.FromResult(true);
        }
    }
}
