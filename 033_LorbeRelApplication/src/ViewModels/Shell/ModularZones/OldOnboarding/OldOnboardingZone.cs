/*
 * Gathers old-onboarding module views into one sorted collection for the zone keyed
 * "OldOnboarding". AddView wraps each incoming decorator in an OldOnboardingZoneContentViewModel
 * that shares the zone's dispatcher. Items exposes the same collection through a read-only
 * wrapper.
 */
using System.Collections.Generic;
using System.Windows;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Collections;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.OldOnboarding;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;

namespace LorbeRel.Application.ViewModels.Shell.ModularZones.OldOnboarding;

internal class OldOnboardingZone : IOldOnboardingZone, IOldOnboardingZoneItems
{
    public string Key { get; } = "OldOnboarding";

    public IReadOnlyCollection<OldOnboardingZoneContentViewModel> Items { get; }

    private readonly IDispatcher _dispatcher;

    private readonly SortedObservableCollection<OldOnboardingZoneContentViewModel> _items;

    public OldOnboardingZone(IDispatcher dispatcher)
    {
        _dispatcher = dispatcher;
        // Items are kept in a collection built with the Weight comparer, where a lower Weight
        // compares as smaller.
        _items = new(new OldOnboardingZoneContentViewModelComparer());
        Items = _items.AsReadOnly();
    }

    public void AddView(OldOnboardingZoneViewDecorator view)
    {
        // Each decorator gets its own content view model, so adding the same decorator twice
        // yields two entries.
        _items.Add(new OldOnboardingZoneContentViewModel(view, _dispatcher));
    }

    public void RemoveView(FrameworkElement view)
    {
    }
}
