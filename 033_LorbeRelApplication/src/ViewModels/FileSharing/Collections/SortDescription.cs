/*
 * Describes one sort: a key selector, a direction, and the property names whose change should
 * trigger a re-sort; the shared Empty instance means no sorting.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace LorbeRel.Application.ViewModels.FileSharing.Collections;

public class SortDescription<TItem>
{
    public HashSet<string> Properties { get; init; } = new();
        
    public Func<TItem, IComparable> Selector { get; init; } = _ => string.Empty;

    public ListSortDirection Direction { get; init; }
        
    public static SortDescription<TItem> Empty { get; } = new();
}
