using System.Threading.Tasks;
using System.Windows;
using LorbeRel.Core.Interfaces.OldOnboarding;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.OldOnboarding;

public class OldOnboardingZoneViewDecorator(FrameworkElement content, OldOnboardingZoneProperties properties)
    : ViewDecorator<OldOnboardingZoneProperties>(content, properties)
{
    /// <summary>
    /// The onboarding feature the zone's view shows (its data context), or null before one is set.
    /// </summary>
    public IOldOnboardingFeature? ViewState => Content?.DataContext as IOldOnboardingFeature;

    /// <summary>
    /// Saves the shown feature's choice; nothing to save without one.
    /// </summary>
    public Task Save() => ViewState?.Save() ?? Task.CompletedTask;
}
