/*
 * Shows the onboarding window when the user changes and the account qualifies, and sets the stored
 * OnboardingCompleted flag on launch events. A user change checks the feature flag, a non-null
 * user, an active VPN subscription and the stored flag, then publishes ShowOnboardingWindowMessage
 * on the UI thread. A first launch clears the flag so onboarding can appear, and a launch after an
 * update sets it so onboarding is skipped. If OnUserChanged runs before a launch handler has
 * saved, it reads the earlier stored value.
 */
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.Startup;
using LorbeRel.Core.Models.Authentication;
using LorbeRel.Core.Models.Notifications.Other;
using LorbeRel.Core.Models.Updates;
using LorbeRel.Core.Messages.Onboarding;

namespace LorbeRel.Application.Core.Services.OnboardingSetup;

public class OnboardingInitializer : IOnUserChange, IAppEvent,
    IEventHandler<AppFirstLaunched>, IEventHandler<AppLaunchedAfterUpdate>
{
    private readonly IEventFacade _eventFacade;
    private readonly IAppSettingsManager _settingsManager;
    private readonly IFeatureConfigFacade _featureConfigFacade;

    public OnboardingInitializer(IEventFacade eventFacade, IAppSettingsManager settingsManager, IFeatureConfigFacade featureConfigFacade)
    {
        _eventFacade = eventFacade;
        _settingsManager = settingsManager;
        _featureConfigFacade = featureConfigFacade;
    }

    public async Task OnUserChanged(User? user, CancellationToken cancellationToken)
    {
        if (await ShouldShowOnboarding(user))
        {
            await ShowOnboardingExpressView();
        }
    }

    private async Task ShowOnboardingExpressView()
    {
        await _eventFacade.PublishOnUIThreadAsync(new ShowOnboardingWindowMessage());
    }

    private bool IsOnboardingCompleted()
    {
        return _settingsManager.Get().OnboardingCompleted;
    }

    /// <summary>
    /// IsOnboardingEnabled is checked first. A null user never shows onboarding.
    /// </summary>
    private async Task<bool> ShouldShowOnboarding(User user)
    {
        // The feature-config call is awaited even when user is null. IsVpnSubscriptionActive is
        // reached only after the null check has passed, so the order of these terms matters.
        return await _featureConfigFacade.IsOnboardingEnabled() 
               && user is not null
               && user.IsVpnSubscriptionActive() 
               && !IsOnboardingCompleted();
    }

    public Task Handle(AppFirstLaunched message, CancellationToken cancellationToken)
    {
        _settingsManager.Save(settings =>
        {
            // False lets the next OnUserChanged show the window, provided the feature flag, the
            // user and the subscription checks also pass.
            settings.OnboardingCompleted = false;
        });

        return Task.CompletedTask;
    }

    public Task Handle(AppLaunchedAfterUpdate notification, CancellationToken cancellationToken)
    {
        _settingsManager.Save(settings =>
        {
            // True suppresses the window on later user changes, whatever the feature flag or
            // subscription say.
            settings.OnboardingCompleted = true;
        });
        
        return Task.CompletedTask;
    }
}
