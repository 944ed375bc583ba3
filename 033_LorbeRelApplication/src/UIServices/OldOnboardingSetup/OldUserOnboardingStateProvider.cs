/*
 * Treats the current user as onboarded when they have no active VPN subscription or the saved
 * settings mark onboarding as completed. Only subscribed users who have not finished onboarding
 * count as not onboarded.
 */
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using LorbeRel.Core.Interfaces.OldOnboarding;
using LorbeRel.Core.Interfaces.Settings;

namespace LorbeRel.Application.UIServices.OldOnboardingSetup;

public class OldUserOnboardingStateProvider : IOldUserOnboardingStateProvider
{
    private readonly ICurrentUser _currentUser;
    private readonly IAppSettingsManager _settings;

    public OldUserOnboardingStateProvider(
        ICurrentUser currentUser,
        IAppSettingsManager settings)
    {
        _currentUser = currentUser;
        _settings = settings;
    }
    
    public bool IsCurrentUserOnboarded()
    {
        return !_currentUser.IsVpnSubscriptionActive() || _settings.Get().OnboardingCompleted;
    }
}
