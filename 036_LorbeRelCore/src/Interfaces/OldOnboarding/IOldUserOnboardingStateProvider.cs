/*
 * Tells synchronously whether the current user counts as onboarded.
 */
namespace LorbeRel.Core.Interfaces.OldOnboarding;

public interface IOldUserOnboardingStateProvider
{
    bool IsCurrentUserOnboarded();
}
