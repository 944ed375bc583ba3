/*
 * Reports whether the current user needs no Leap onboarding: true when the user has no active VPN
 * subscription or the stored onboarding-completed flag is set. FeatureDisclaimerService uses it to
 * tell whether onboarding is still pending.
 */
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using LorbeRel.Core.Interfaces.LeapOnboarding;
using LorbeRel.Core.Interfaces.Settings;

namespace LorbeRel.Application.UIServices.LeapOnboarding;

public class UserOnboardingStateProvider : IUserOnboardingStateProvider
{
    private readonly ICurrentUser _currentUser;
    private readonly IAppSettingsManager _settings;

    public UserOnboardingStateProvider(ICurrentUser currentUser, IAppSettingsManager settings)
    {
        _currentUser = currentUser;
        _settings = settings;
    }

    public bool IsCurrentUserOnboarded()
    {
        return
            // No leap onboarding for users without vpn subscriptions
            !_currentUser.IsVpnSubscriptionActive() ||

            // Leap onboarding was performed earlier
            _settings.Get().OnboardingCompleted;
    }
}
