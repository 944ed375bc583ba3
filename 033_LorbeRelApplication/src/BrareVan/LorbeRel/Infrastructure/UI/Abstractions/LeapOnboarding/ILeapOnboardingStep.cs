using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.LeapOnboarding;

public interface ILeapOnboardingStep : INotifyPropertyChanged
{
    bool IsProgressible { get; }

    LeapOnboardingGenericComponentsVisibility VisibleGenericItems { get; }

    int Position { get; }

    string AnalyticsScreenName { get; }

    string BackgroundLightImageSource { get; }

    string BackgroundDarkImageSource { get; }

    Task<bool> EvaluateIsAvailable();

    Task<bool> BeforeExit(CancellationToken ct);

    Task AfterAllStepsCompleted(CancellationToken ct);

    event EventHandler? NavigateNextRequested;
}
