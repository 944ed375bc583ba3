using System.Windows;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.OldOnboarding;

public class OldOnboardingZoneViewDecorator(FrameworkElement content, OldOnboardingZoneProperties properties)
    : ViewDecorator<OldOnboardingZoneProperties>(content, properties);
