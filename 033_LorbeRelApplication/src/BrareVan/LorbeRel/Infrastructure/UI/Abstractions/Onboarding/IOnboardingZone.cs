/*
 * A zone that accepts onboarding views wrapped in OnboardingZoneViewDecorator.
 */
namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Onboarding;

public interface IOnboardingZone : IZone
{
    void AddView(OnboardingZoneViewDecorator view);
}
