using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Shared;

/// <summary>
/// Splits a sequence into parts and maps each part on its own pool task.
/// </summary>
public static class PartitionExtensions
{
    /// <summary>
    /// At most <paramref name="partitions"/> parts of near-equal size, in the source order.
    /// </summary>
    public static IEnumerable<IEnumerable<T>> Partition<T>(this IEnumerable<T> source, int partitions)
    {
        var items = source.ToList();
        var size = Math.Max(1, (int)Math.Ceiling(items.Count / (double)Math.Max(1, partitions)));
        for (var start = 0; start < items.Count; start += size)
        {
            yield return items.GetRange(start, Math.Min(size, items.Count - start));
        }
    }

    /// <summary>
    /// Starts one task per part (all started before the first is returned); each task maps its
    /// part and materializes the result.
    /// </summary>
    public static IReadOnlyList<Task<IEnumerable<TResult>>> UnwrapToTask<T, TResult>(
        this IEnumerable<IEnumerable<T>> parts,
        Func<IEnumerable<T>, IEnumerable<TResult>> selector,
        CancellationToken cancellationToken)
    {
        return parts
            .Select(part => Task.Run(() => (IEnumerable<TResult>)selector(part).ToList(), cancellationToken))
            .ToList();
    }
}
