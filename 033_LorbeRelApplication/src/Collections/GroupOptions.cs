/*
 * Holds the settings for grouping items: the key selector, how groups sort and filter, property
 * names to watch, preset keys, and the factory that makes each group from its key.
 */
using LorbeRel.Application.Collections.Interfaces;

namespace LorbeRel.Application.Collections;

public class GroupOptions<TGroup, TItem>
{
    public static GroupOptions<TGroup, TItem> Empty { get; } = new();

    public SortDescription<TGroup> Sort { get; init; } = SortDescription<TGroup>.Empty;

    public Func<TItem, TGroup> Selector { get; init; } = _ => default!;

    public HashSet<string> Properties { get; init; } = [];

    public HashSet<TGroup> Predefined { get; init; } = [];

    /// <summary>
    /// By default a group passes the filter only when it holds at least one item.
    /// </summary>
    public FilterDescription<IGrouping<TGroup, TItem>, string> Filter { get; init; } = new()
    {
        Predicate = (group, _) => group.Any(),
    };

    public Func<TGroup, IReadOnlyObservableGroup<TGroup, TItem>> Factory { get; init; } = key => new ObservableGroup<TGroup, TItem>(key);
}
