/*
 * Async contract that collects native libraries into a dictionary sorted by string key, each with
 * a long value.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.CurrentProcessMonitoring;

public interface INativeLibrariesCollector
{
    Task<SortedDictionary<string, long>> CollectNativeLibraries();
}
