/*
 * Exposes the onboarding zone's steps as a read-only collection of ILeapOnboardingStep.
 */
using System.Collections.Generic;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.LeapOnboarding;

namespace LorbeRel.Application.ViewModels.Shell.ModularZones.LeapOnboarding;

public interface ILeapOnboardingZoneItems
{
    IReadOnlyCollection<ILeapOnboardingStep> OnboardingSteps { get; }
}
