/*
 * Merges the targets of several providers into one grouped, filterable collection and keeps it in
 * step with their sources. Each grouping, sorting and filtering option is a lambda that finds the
 * one provider claiming the item or group key and calls that provider's own option. The
 * constructor first adds the predefined groups. It then subscribes to each provider's source and
 * copies its current items into a per-source record and into the shared Source. Later change
 * events replay adds, removes and resets from a source onto Source.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using LorbeRel.Application.Collections;
using LorbeRel.Application.Collections.Interfaces;
using LorbeRel.Application.ViewModels.Dashboard.ServerList.Interfaces;
using LorbeRel.Shared;
using IConnectionTarget = LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces.IConnectionTarget;

namespace LorbeRel.Application.ViewModels.Dashboard.ServerList;

public class ConnectionTargetGroupedObservableCollection : GroupedObservableCollection<IConnectionTargetGroupKey, IConnectionTarget>
{
    private readonly IConnectionTargetProvider[] _providers;
    /// <summary>
    /// For each provider source, the items it has contributed to Source. A Reset event carries no
    /// old items, so this record is how the code knows which items to take out.
    /// </summary>
    private readonly Dictionary<object, List<IConnectionTarget>> _mappings = new();

    public ConnectionTargetGroupedObservableCollection(IConnectionTargetProvider[] providers)
    {
        _providers = providers;

        // Predefined keys and item sort properties are unions over all providers, so keys that
        // compare equal across providers are kept once.
        Options = new GroupedCollectionOptions<IConnectionTargetGroupKey, IConnectionTarget>
        {
            Group = new GroupOptions<IConnectionTargetGroupKey, IConnectionTarget>
            {
                Sort = new SortDescription<IConnectionTargetGroupKey>
                {
                    Selector = (x) => GetProviderFor(x).Options.Group.Sort.Selector(x)
                },
                Predefined = providers.SelectMany(x => x.Options.Group.Predefined).ToHashSet(),
                Filter = new FilterDescription<IGrouping<IConnectionTargetGroupKey, IConnectionTarget>, string>
                {
                    Predicate = (x, filter) => GetProviderFor(x.Key).Options.Group.Filter.Predicate(x, filter)
                },
                Selector = x => GetProviderFor(x).Options.Group.Selector(x),
                Factory = x => GetProviderFor(x).Options.Group.Factory(x)
            },
            Item = new ItemOptions<IConnectionTarget>
            {
                Sort = new SortDescription<IConnectionTarget>
                {
                    Selector = (x) => GetProviderFor(x).Options.Item.Sort.Selector(x),
                    Properties = providers.SelectMany(x => x.Options.Item.Sort.Properties).ToHashSet()
                },
                Filter = new FilterDescription<IConnectionTarget, string>
                {
                    Predicate = (item, filter) => GetProviderFor(item).Options.Item.Filter.Predicate(item, filter)
                }
            }
        };

        // Predefined groups are added before any item, even when a provider's source is empty.
        foreach (var predefinedGroup in Options.Group.Predefined)
        {
            Add(Options.Group.Factory(predefinedGroup));
        }

        foreach (var provider in providers)
        {
            provider.Source.CollectionChanged += OnSourceCollectionChanged;
            _mappings.Add(provider.Source, new List<IConnectionTarget>(provider.Source.Count));

            foreach (var target in provider.Source)
            {
                _mappings[provider.Source].Add(target);
            }

            Source.AddRange(provider.Source);
        }
    }

    private IConnectionTargetProvider GetProviderFor(IConnectionTarget item)
    {
        // Single throws when no provider, or more than one, accepts the item, so providers must
        // claim disjoint item types.
        return _providers.Single(x => x.IsItemSupported(item));
    }

    private IConnectionTargetProvider GetProviderFor(IConnectionTargetGroupKey item)
    {
        return _providers.Single(x => x.IsItemSupported(item));
    }

    private void OnSourceCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        // The sender is the key into the record, so an event from a collection that is not a
        // subscribed provider source fails the dictionary lookup.
        var sourceCollection = sender!;

        switch (e.Action)
        {
            case NotifyCollectionChangedAction.Add:
                var newItems = e.NewItems!.Cast<IConnectionTarget>().ToArray();
                _mappings[sourceCollection].AddRange(newItems);
                Source.AddRange(newItems);
                break;
            case NotifyCollectionChangedAction.Remove:
                var removedItems = e.OldItems!.Cast<IConnectionTarget>().ToArray();
                _mappings[sourceCollection].RemoveRange(removedItems);
                Source.RemoveRange(removedItems);
                break;
            case NotifyCollectionChangedAction.Reset:
                // Example: if this source had contributed three targets, those three leave Source
                // and the record is cleared. The source is then read again in full, and other
                // providers' items are untouched.
                Source.RemoveRange(_mappings[sourceCollection]);
                _mappings[sourceCollection].Clear();

                var allItems = ((IEnumerable<IConnectionTarget>)sender!).ToArray();
                _mappings[sourceCollection].AddRange(allItems);
                Source.AddRange(allItems);
                break;
            default:
                // Replace and Move actions are not handled and end here with an exception.
                throw new ArgumentOutOfRangeException();
        }
    }
}
