/*
 * Pairs an item-and-filter predicate with the property names it reads; by default every item
 * passes.
 */
using System;
using System.Collections.Generic;

namespace LorbeRel.Application.Collections;

public class FilterDescription<TItem, TFilter>
{
    public Func<TItem, TFilter, bool> Predicate { get; init; } = (_, _) => true;
    public HashSet<string> Properties { get; init; } = [];

    public static FilterDescription<TItem, TFilter> Empty { get; } = new();
}
