/*
 * Decides whether onboarding should be shown for the current user and, in some cases, records it
 * as completed while deciding. A logged-out user gets false. Meshnet builds and VPN-only
 * subscriptions have the flag saved as completed and also get false. Everyone else sees onboarding
 * unless UserOnboardingStateProvider reports them onboarded. The new and old variants both start
 * from this answer, and the new one also requires the A/B testing manager to enable it.
 */
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts;
using System.Threading.Tasks;
using LorbeRel.Application.Services.OnboardingV2;
using LorbeRel.Core.Interfaces.Affiliates;
using LorbeRel.Core.Interfaces.Onboarding;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Shared.Extensions.Autofac;
using LorbeRel.Core.Models.Users.Contracts;

namespace LorbeRel.Application.UIServices.OnboardingSetup;

[RegisterSingleton]
public class OnboardingVisibilityConfigurator : IOnboardingVisibilityConfigurator
{
    private readonly IAppSettingsManager _settings;
    private readonly ICurrentUser _currentUser;
    private readonly IAffiliatesRepository _affiliatesRepository;
    private readonly IUserOnboardingStateProvider _userOnboardingStateProvider;
    private readonly IOnboardingAbTestingManager _onboardingAbTestingManager;

    public OnboardingVisibilityConfigurator(
        IAppSettingsManager settings,
        ICurrentUser currentUser,
        IAffiliatesRepository affiliatesRepository,
        IUserOnboardingStateProvider userOnboardingStateProvider,
        IOnboardingAbTestingManager onboardingAbTestingManager)
    {
        _onboardingAbTestingManager = onboardingAbTestingManager;
        _settings = settings;
        _currentUser = currentUser;
        _affiliatesRepository = affiliatesRepository;
        _userOnboardingStateProvider = userOnboardingStateProvider;
    }

    public bool ShouldShowOnboarding()
    {
        if (!_currentUser.IsLoggedIn())
        {
            return false;
        }

        if (_affiliatesRepository.IsMeshnetBuild || IsVpnOnlySubscription())
        {
            // A side effect of the query: calling ShouldShowOnboarding for these users persists
            // OnboardingCompleted as true.
            _settings.Save(settings => { settings.OnboardingCompleted = true; });
            return false;
        }

        // Example: a logged-in user with an active VPN subscription, Meshnet available and the
        // flag false gives true.
        return !IsCurrentUserOnboarded();
    }

    public async Task<bool> ShouldShowNewOnboarding()
        => ShouldShowOnboarding() && await _onboardingAbTestingManager.IsOnboardingV2Enabled();

    public bool ShouldShowOldOnboarding() => ShouldShowOnboarding();

    private bool IsVpnOnlySubscription()
        => _currentUser.IsVpnSubscriptionActive() && !_currentUser.ServiceIsAvailable(ServiceType.Meshnet);

    private bool IsCurrentUserOnboarded()
    {
        return _userOnboardingStateProvider.IsCurrentUserOnboarded();
    }
}
