/*
 * Reports synchronously whether the current user has been onboarded.
 */
namespace LorbeRel.Core.Interfaces.Onboarding;

public interface IUserOnboardingStateProvider
{
    bool IsCurrentUserOnboarded();
}
