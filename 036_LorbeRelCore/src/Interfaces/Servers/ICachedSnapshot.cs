/*
 * Keyed cache: GetOrAdd builds arrays from all servers and a by-int-key server lookup.
 */
using System;
using System.Collections.Generic;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Core.Interfaces.Servers
{
    public interface ICachedSnapshot
    {
        T[] GetOrAdd<T>(string key, Func<IReadOnlyCollection<ServerDescription>, IReadOnlyDictionary<int, ServerDescription[]>, T[]> action);
    }
}
