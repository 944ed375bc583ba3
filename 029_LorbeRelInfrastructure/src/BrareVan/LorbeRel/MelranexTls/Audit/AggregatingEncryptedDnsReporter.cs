using System.Collections.Generic;

namespace BrareVan.LorbeRel.MelranexTls.Audit;

/// <summary>
/// Counts reported outcomes by name until they are drained. Safe to report to from any thread.
/// </summary>
public sealed class AggregatingEncryptedDnsReporter : IEncryptedDnsReporter
{
    private readonly object _lock = new();
    private Dictionary<string, long> _counts = new();

    public void Report(string outcome)
    {
        lock (_lock)
        {
            _counts.TryGetValue(outcome, out var count);
            _counts[outcome] = count + 1;
        }
    }

    /// <summary>
    /// The counts since the last drain, and a fresh start; null when nothing was reported.
    /// </summary>
    public IReadOnlyDictionary<string, object>? Drain()
    {
        Dictionary<string, long> drained;
        lock (_lock)
        {
            if (_counts.Count == 0)
            {
                return null;
            }

            drained = _counts;
            _counts = new Dictionary<string, long>();
        }

        var result = new Dictionary<string, object>();
        foreach (var pair in drained)
        {
            result[pair.Key] = pair.Value;
        }

        return result;
    }
}
