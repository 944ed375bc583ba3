/*
 * Describes a sort by direction, the key taken from each item, and property names; by default it
 * is ascending and every key is an empty string.
 */
using System.ComponentModel;

namespace LorbeRel.Application.Collections;

public class SortDescription<TItem>
{
    public static SortDescription<TItem> Empty { get; } = new();

    public ListSortDirection Direction { get; init; }

    public Func<TItem, IComparable> Selector { get; init; } = _ => string.Empty;

    public HashSet<string> Properties { get; init; } = [];
}
