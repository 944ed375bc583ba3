/*
 * Adds four items in one call to a sortable observable collection and checks that listeners get a
 * single Reset. It then sorts and checks that duplicates survive and that any later notifications
 * are moves only.
 */
using System.Collections.Specialized;
using Melranex.UI.Controls.Collections;

namespace LorbeRel.Tests.UiControls;

public class RangeCollectionTests
{
    [Fact]
    public void AddRangeRaisesOneResetAndSortKeepsDuplicates()
    {
        var collection = new SortableObservableCollection<int>();
        var actions = new List<NotifyCollectionChangedAction>();
        collection.CollectionChanged += (_, e) => actions.Add(e.Action);

        collection.AddRange(new[] { 3, 1, 3, 2 });
        Assert.Equal(new[] { NotifyCollectionChangedAction.Reset }, actions);

        collection.Sort(x => x);
        Assert.Equal(new[] { 1, 2, 3, 3 }, collection);
        // Events after the first Reset come from the sort and must all be Move; if the sort raises
        // none, this check passes too.
        Assert.All(actions.Skip(1), a => Assert.Equal(NotifyCollectionChangedAction.Move, a));
    }
}
