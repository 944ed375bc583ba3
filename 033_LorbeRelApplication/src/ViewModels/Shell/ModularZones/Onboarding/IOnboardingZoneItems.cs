/*
 * Read-only collection of the onboarding steps shown in the onboarding zone.
 */
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Onboarding;

namespace LorbeRel.Application.ViewModels.Shell.ModularZones.Onboarding;

public interface IOnboardingZoneItems
{
    IReadOnlyCollection<IOnboardingStep> OnboardingSteps { get; }
}
