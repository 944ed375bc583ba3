/*
 * Computes transfer progress as a percentage. Every overload ends in GetCompletedPercent(total,
 * completed). Sessions are flattened to their files, and the files are summed with TransferState's
 * + operator. The result is therefore weighted by bytes, not an average of per-file percents: 50
 * of 100 bytes plus 0 of 300 gives 50/400 = 12.5, not 25.
 */
using System.Linq;
using BrareVan.DalroFen.Entities.Sessions;
using LorbeRel.Application.ViewModels.Meshnet.FileSharing.Models;

namespace LorbeRel.Application.ViewModels.Meshnet.FileSharing;

internal static class TransferStateExtensions
{
    internal static double GetDownloadedPercent(this SessionNode file)
    {
        return GetCompletedPercent(file.Size, file.Downloaded);
    }

    internal static double GetDownloadedPercent(this TransferableItemModel file, long downloadedBytes)
    {
        return GetCompletedPercent(file.Size, downloadedBytes);
    }

    internal static double GetDownloadedPercent(this IEnumerable<Session> sessions)
    {
        // Files from all sessions are pooled into one byte total before dividing.
        return GetDownloadedPercent(sessions.SelectMany(s => s.GetFiles()));
    }
    
    private static bool IsLeaf(this SessionNode sessionNode) => sessionNode.Children.Length == 0;

    private static IEnumerable<SessionNode> GetSessionNodeLeafs(SessionNode sessionNode)
    {
        foreach (var sessionNodeChild in sessionNode.Children)
        {
            if (sessionNodeChild.IsLeaf())
            {
                yield return sessionNodeChild;
            }

            foreach (var child in GetSessionNodeLeafs(sessionNodeChild))
            {
                yield return child;
            }
        }
    }

    internal static double GetDownloadedPercent(this IEnumerable<SessionNode> files)
    {
        // The seed (0,0) means an empty sequence gives a total of 0, which GetCompletedPercent
        // reports as 100.
        var state = files
            .Select(f => new TransferState(f.Size, f.Downloaded))
            .Aggregate(new TransferState(0, 0), (a, b) => a + b);

        return state.GetCompletedPercent();
    }

    private static double GetCompletedPercent(this TransferState stats)
    {
        return GetCompletedPercent(stats.TotalBytes, stats.CompletedBytes);
    }

    private static double GetCompletedPercent(long totalBytes, long completedBytes)
    {
        // A zero or negative total counts as finished, which also avoids dividing by zero.
        if (totalBytes <= 0)
        {
            return 100.0;
        }

        // Multiplying by 100.0 first forces floating-point math, so 1 of 3 bytes gives 33.33
        // rather than 0. The value is not clamped.
        return (completedBytes * 100.0) / totalBytes;
    }
}

/// <summary>
/// Immutable pair of byte counts that sum field by field, used as the accumulator when aggregating
/// files.
/// </summary>
internal readonly struct TransferState
{
    public TransferState(long totalBytes, long completedBytes)
    {
        TotalBytes = totalBytes;
        CompletedBytes = completedBytes;
    }

    internal long TotalBytes { get; }
    
    internal long CompletedBytes { get; }

    public static TransferState operator +(TransferState a, TransferState b)
    {
        return new TransferState(a.TotalBytes + b.TotalBytes, a.CompletedBytes + b.CompletedBytes);
    }
}
