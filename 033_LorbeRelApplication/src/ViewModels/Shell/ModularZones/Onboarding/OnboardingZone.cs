/*
 * Keeps the onboarding steps for the zone keyed "Onboarding". The collection is seeded from the
 * shell's own steps at construction and extended by AddView, which wraps each module view
 * decorator in a content view model that shares the zone's dispatcher. OnboardingSteps hands
 * readers a read-only wrapper over that collection, which is built with the Position comparer.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Collections;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Onboarding;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;

namespace LorbeRel.Application.ViewModels.Shell.ModularZones.Onboarding;

internal class OnboardingZone : IOnboardingZone, IOnboardingZoneItems
{
    public string Key { get; } = "Onboarding";

    public IReadOnlyCollection<IOnboardingStep> OnboardingSteps { get; }

    private readonly IDispatcher _dispatcher;

    private readonly SortedObservableCollection<IOnboardingStep> _onboardingSteps;

    public OnboardingZone(IDispatcher dispatcher, IOnboardingStep[] shellOnboardingSteps)
    {
        _dispatcher = dispatcher;
        // Assigns the backing field and builds the read-only wrapper in one expression, so both
        // refer to the same collection.
        OnboardingSteps = (_onboardingSteps = new(new OnboardingStepsComparer())).AsReadOnly();

        // The shell's steps go in before any module view can be added, and their array order does
        // not set their order.
        Array.ForEach(shellOnboardingSteps, _onboardingSteps.Add);
    }

    public void AddView(OnboardingZoneViewDecorator view)
    {
        _onboardingSteps.Add(new OnboardingZoneContentViewModel(view, _dispatcher));
    }

    public void RemoveView(FrameworkElement view)
    {
    }
}
