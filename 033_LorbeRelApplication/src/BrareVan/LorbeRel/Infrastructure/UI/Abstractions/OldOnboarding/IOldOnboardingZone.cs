/*
 * A zone that accepts views wrapped in OldOnboardingZoneViewDecorator.
 */
namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.OldOnboarding;

public interface IOldOnboardingZone : IZone
{
    void AddView(OldOnboardingZoneViewDecorator view);
}
