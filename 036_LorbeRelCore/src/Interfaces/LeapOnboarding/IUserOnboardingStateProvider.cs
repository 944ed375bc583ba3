/*
 * Synchronously reports whether the current user is onboarded.
 */
namespace LorbeRel.Core.Interfaces.LeapOnboarding;

public interface IUserOnboardingStateProvider
{
    bool IsCurrentUserOnboarded();
}
