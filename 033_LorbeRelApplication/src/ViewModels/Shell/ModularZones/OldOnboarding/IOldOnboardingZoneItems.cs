/*
 * Read-only collection of content view models shown in the old onboarding zone.
 */
namespace LorbeRel.Application.ViewModels.Shell.ModularZones.OldOnboarding;

public interface IOldOnboardingZoneItems
{
    IReadOnlyCollection<OldOnboardingZoneContentViewModel> Items { get; }
}
