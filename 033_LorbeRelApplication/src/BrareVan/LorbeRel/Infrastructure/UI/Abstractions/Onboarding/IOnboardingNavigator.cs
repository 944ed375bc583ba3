namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Onboarding;

public interface IOnboardingNavigator
{
    void UpdateAccessibilityLabelAndNavigateToNext();
}
