/*
 * A zone that accepts leap onboarding views wrapped in their decorator.
 */
namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.LeapOnboarding;

public interface ILeapOnboardingZone : IZone
{
    void AddView(LeapOnboardingZoneViewDecorator view);
}
