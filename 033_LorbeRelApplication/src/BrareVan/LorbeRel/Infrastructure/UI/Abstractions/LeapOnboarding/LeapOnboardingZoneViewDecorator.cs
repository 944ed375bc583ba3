/*
 * Adapts a module's view for the leap onboarding zone and relays the step's request to move on.
 * Position and both background images always come from the properties. When the data context is
 * not a step, availability and exit checks succeed and the completion hook does nothing.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.LeapOnboarding;

/// <summary>
/// A module's onboarding step; the step's data context answers the step questions when it is a
/// step itself, otherwise the properties do.
/// </summary>
public class LeapOnboardingZoneViewDecorator : ViewDecorator<LeapOnboardingZoneProperties>
{
    public LeapOnboardingZoneViewDecorator(FrameworkElement content, LeapOnboardingZoneProperties properties)
        : base(content, properties)
    {
        // Subscribed once, against the data context present at construction. The handler re-raises
        // with the decorator as sender, so zone listeners see the decorator rather than the step.
        if (DataContext is ILeapOnboardingStep step)
        {
            step.NavigateNextRequested += (sender, args) => NavigateNextRequested?.Invoke(this, args);
        }
    }

    /// <summary>
    /// Read from the content's current data context on each access; null when that context is not a
    /// step.
    /// </summary>
    private ILeapOnboardingStep? Step => DataContext as ILeapOnboardingStep;

    /// <summary>
    /// The fallback applies only when there is no step; a step's own false is kept, not replaced by
    /// the property value.
    /// </summary>
    public bool IsProgressible => Step?.IsProgressible ?? Properties.IsProgressible;

    public LeapOnboardingGenericComponentsVisibility VisibleGenericItems => Step?.VisibleGenericItems ?? Properties.VisibleGenericItems;

    public int Position => Properties.Position;

    public string AnalyticsScreenName => Step?.AnalyticsScreenName ?? Properties.AnalyticsScreenName;

    public string BackgroundLightImageSource => Properties.BackgroundLightImageSource;

    public string BackgroundDarkImageSource => Properties.BackgroundDarkImageSource;

    public event EventHandler? NavigateNextRequested;

    public Task<bool> EvaluateIsAvailable() => Step?.EvaluateIsAvailable() ?? Task.FromResult(true);

    public Task<bool> BeforeExit(CancellationToken ct) => Step?.BeforeExit(ct) ?? Task.FromResult(true);

    public Task AfterAllStepsCompleted(CancellationToken ct) => Step?.AfterAllStepsCompleted(ct) ?? Task.CompletedTask;
}
