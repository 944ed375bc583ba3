/*
 * Bundles item and group options; both default to their Empty instances, as does the shared Empty.
 */
namespace LorbeRel.Application.Collections;

public class GroupedCollectionOptions<TGroup, TItem>
{
    public ItemOptions<TItem> Item { get; init; } = ItemOptions<TItem>.Empty;
    public GroupOptions<TGroup, TItem> Group { get; init; } = GroupOptions<TGroup, TItem>.Empty;

    public static GroupedCollectionOptions<TGroup, TItem> Empty { get; } = new();
}
