/*
 * Holds the per-item sort and filter settings and the set of observed property names, each
 * defaulting to an empty description.
 */
namespace LorbeRel.Application.Collections;

public class ItemOptions<TItem>
{
    public static ItemOptions<TItem> Empty { get; } = new();

    public SortDescription<TItem> Sort { get; init; } = SortDescription<TItem>.Empty;

    public FilterDescription<TItem, string> Filter { get; init; } = FilterDescription<TItem, string>.Empty;

    public HashSet<string> ObservedProperties { get; init; } = [];
}
