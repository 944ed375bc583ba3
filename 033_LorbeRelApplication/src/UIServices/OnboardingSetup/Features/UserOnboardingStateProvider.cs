/*
 * Decides whether the current user counts as onboarded.
 */
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using LorbeRel.Core.Interfaces.Onboarding;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Shared.Extensions.Autofac;

namespace LorbeRel.Application.UIServices.OnboardingSetup.Features;

[RegisterSingleton]
public class UserOnboardingStateProvider : IUserOnboardingStateProvider
{
    private readonly ICurrentUser _currentUser;
    private readonly IAppSettingsManager _settings;

    public UserOnboardingStateProvider(ICurrentUser currentUser, IAppSettingsManager settings)
    {
        _currentUser = currentUser;
        _settings = settings;
    }

    /// <summary>
    /// True when the user has no active VPN subscription, whatever the flag says; otherwise the
    /// saved OnboardingCompleted flag decides. Example: an active subscription with the flag false
    /// gives false.
    /// </summary>
    public bool IsCurrentUserOnboarded() =>
        !_currentUser.IsVpnSubscriptionActive() || _settings.Get().OnboardingCompleted;
}
