/*
 * Keeps onboarding steps in a collection ordered by step Position. The shell's own steps are added
 * at construction. Each view added later is wrapped in a content view model and inserted into the
 * same sorted collection. Consumers get only a read-only view of it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Collections;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.LeapOnboarding;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;

namespace LorbeRel.Application.ViewModels.Shell.ModularZones.LeapOnboarding;

internal class LeapOnboardingZone
: ILeapOnboardingZone, ILeapOnboardingZoneItems
{
    private readonly IDispatcher _dispatcher;
    private readonly SortedObservableCollection<ILeapOnboardingStep> _onboardingSteps;

    [SuppressMessage("Usage", "CA1002:Do not expose generic lists", Justification = "Single populated inside assemblies")]
    public IReadOnlyCollection<ILeapOnboardingStep> OnboardingSteps { get; }

    public string Key => "LeapOnboarding";

    public LeapOnboardingZone(IDispatcher dispatcher, ILeapOnboardingStep[] shellOnboardingSteps)
    {
        _dispatcher = dispatcher;
        // The read-only wrapper sits over the same sorted collection, so later additions show
        // through it.
        OnboardingSteps = (_onboardingSteps = new(new OnboardingStepsComparer())).AsReadOnly();
        Array.ForEach(shellOnboardingSteps, _onboardingSteps.Add);
    }

    public void AddView(LeapOnboardingZoneViewDecorator view)
    {
        // The insert runs on the calling thread, not through the dispatcher.
        _onboardingSteps.Add(new LeapOnboardingZoneContentViewModel(view, _dispatcher));
    }

    public void RemoveView(FrameworkElement view)
    {
        return;
    }
}
