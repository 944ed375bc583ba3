/*
 * Merges the connection targets of several providers into one grouped collection and hands each
 * grouping, sorting and filtering decision to the single provider that claims the item or group
 * key. The constructor builds delegating options, adds the predefined groups, then for each
 * provider subscribes to its source, keeps a copy of that source's items and appends them to the
 * inherited Source. Later change events on a provider source are replayed onto both that copy and
 * Source, so Source stays the union of all provider sources.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using LorbeRel.Application.Collections;
using LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;
using LorbeRel.Shared;

namespace LorbeRel.Application.ViewModels.Servers.ServerList;

public class ConnectionTargetGroupedObservableCollection
    : GroupedObservableCollection<IConnectionTargetGroupKey, IConnectionTarget>
{
    /// <summary>
    /// Keyed by the provider source object itself, holding the items that source has contributed to
    /// Source; Reset needs this copy because the event carries no old items and the source already
    /// holds its new contents.
    /// </summary>
    private readonly Dictionary<object, List<IConnectionTarget>> _mappings = new();
    private readonly IConnectionTargetProvider[] _providers;

    public ConnectionTargetGroupedObservableCollection(IConnectionTargetProvider[] providers)
    {
        _providers = providers;
        // Every delegate resolves its provider per call through GetProviderFor, so each item and
        // group key must be claimed by exactly one provider or the lookup throws.
        Options = new GroupedCollectionOptions<IConnectionTargetGroupKey, IConnectionTarget>
        {

            Group = new GroupOptions<IConnectionTargetGroupKey, IConnectionTarget>
            {
                Sort = new SortDescription<IConnectionTargetGroupKey>
                {
                    Selector = x => this.GetProviderFor(x).Options.Group.Sort.Selector(x)
                },
                Predefined = providers.SelectMany(x => x.Options.Group.Predefined).ToHashSet(),
                Filter = new FilterDescription<IGrouping<IConnectionTargetGroupKey, IConnectionTarget>, string>
                {
                    Predicate = (x, filter) => this.GetProviderFor(x.Key).Options.Group.Filter.Predicate(x, filter)
                },
                Selector = x => this.GetProviderFor(x).Options.Group.Selector(x),
                Factory = x => this.GetProviderFor(x).Options.Group.Factory(x)
            },
            Item = new ItemOptions<IConnectionTarget>
            {
                Sort = new SortDescription<IConnectionTarget>
                {
                    Selector = x => this.GetProviderFor(x).Options.Item.Sort.Selector(x),
                    Properties = providers.SelectMany(x => x.Options.Item.Sort.Properties).ToHashSet()
                },
                Filter = new FilterDescription<IConnectionTarget, string>
                {
                    Predicate = (item, filter) => this.GetProviderFor(item).Options.Item.Filter.Predicate(item, filter),
                    Properties = providers.SelectMany(x => x.Options.Item.Filter.Properties).ToHashSet()
                }
            }
        };

        // Predefined groups are created through the delegating Factory and added before any
        // provider item reaches Source.
        foreach (var predefinedGroup in Options.Group.Predefined)
        {
            Add(Options.Group.Factory(predefinedGroup));
        }

        foreach (var provider in providers)
        {
            provider.Source.CollectionChanged += OnSourceCollectionChanged;
            // The copy is taken after subscribing, and the source is also the key that
            // OnSourceCollectionChanged looks up through the event sender.
            _mappings.Add(provider.Source, provider.Source.ToList());
            Source.AddRange(provider.Source);
        }
    }

    private IConnectionTargetProvider GetProviderFor(IConnectionTarget item)
    {
        // Single throws InvalidOperationException when no provider or more than one provider
        // supports the item.
        return _providers.Single(x => x.IsItemSupported(item));
    }

    private IConnectionTargetProvider GetProviderFor(IConnectionTargetGroupKey item)
    {
        return _providers.Single(x => x.IsItemSupported(item));
    }

    private void OnSourceCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        // A sender that is not enumerable is ignored; otherwise it must be one of the registered
        // sources, or the dictionary lookup below throws KeyNotFoundException.
        if (sender is not IEnumerable source)
        {
            return;
        }

        switch (e.Action)
        {
            case NotifyCollectionChangedAction.Add:
            {
                // A null NewItems is treated as an empty batch.
                var newItems = e.NewItems?.Cast<IConnectionTarget>().ToArray() ?? [];
                _mappings[source].AddRange(newItems);
                Source.AddRange(newItems);
                break;
            }
            case NotifyCollectionChangedAction.Remove:
            {
                var oldItems = e.OldItems?.Cast<IConnectionTarget>().ToArray() ?? [];
                _mappings[source].RemoveRange(oldItems);
                Source.RemoveRange(oldItems);
                break;
            }
            case NotifyCollectionChangedAction.Reset:
            {
                // The previously recorded items are removed first, then the source is re-read, so
                // Source ends with exactly the source's current items.
                Source.RemoveRange(_mappings[source]);
                _mappings[source].Clear();
                var items = source.Cast<IConnectionTarget>().ToArray();
                _mappings[source].AddRange(items);
                Source.AddRange(items);
                break;
            }
            default:
                // Replace and Move are not handled and throw.
                throw new ArgumentOutOfRangeException();
        }
    }
}
