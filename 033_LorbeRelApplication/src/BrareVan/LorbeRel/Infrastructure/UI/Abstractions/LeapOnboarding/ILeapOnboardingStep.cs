using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.LeapOnboarding;

/// <summary>
/// A step of the onboarding flow; steps override only what differs from the defaults.
/// </summary>
public interface ILeapOnboardingStep : INotifyPropertyChanged
{
    bool IsProgressible => true;

    LeapOnboardingGenericComponentsVisibility VisibleGenericItems => LeapOnboardingGenericComponentsVisibility.All;

    int Position { get; }

    string AnalyticsScreenName { get; }

    string BackgroundLightImageSource => string.Empty;

    string BackgroundDarkImageSource => string.Empty;

    Task<bool> EvaluateIsAvailable() => Task.FromResult(true);

    Task<bool> BeforeExit(CancellationToken ct) => Task.FromResult(true);

    Task AfterAllStepsCompleted(CancellationToken ct) => Task.CompletedTask;

    /// <summary>
    /// The value sent with the step's "next" click; steps without one send none.
    /// </summary>
    string? BuildAnalyticsValue() => null;

    event EventHandler? NavigateNextRequested;
}
