/*
 * Holds one server snapshot and memoizes arrays derived from it by string key. The constructor
 * groups servers by country id once; GetOrAdd passes the full list and that grouping to the
 * caller's function on the first request for a key and returns the stored array afterwards.
 */
using LorbeRel.Core.Interfaces.Servers;
using System.Linq;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System;

using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Infrastructure.Servers
{
    public class CachedSnapshot : ICachedSnapshot
    {
        private readonly LocalServersSnapshot _snapshot;
        private readonly ConcurrentDictionary<string, object> _data;
        private readonly IReadOnlyDictionary<int, ServerDescription[]> _countries;

        public CachedSnapshot(LocalServersSnapshot snapshot)
        {
            _snapshot = snapshot;
            _data = new ConcurrentDictionary<string, object>();
            // Servers sharing a CountryId land in one array; keys come from the grouping, so
            // ToDictionary sees no duplicates.
            _countries = snapshot.Servers.GroupBy(x => x.MetaData.CountryId)
                .ToDictionary(x => x.Key, x => x.ToArray());
        }

        public T[] GetOrAdd<T>(string key, Func<IReadOnlyCollection<ServerDescription>, IReadOnlyDictionary<int, ServerDescription[]>, T[]> action)
        {
            // A key must always be used with the same T, because the stored object is cast back to
            // T[] and a mismatch throws InvalidCastException.
            return (T[])_data.GetOrAdd(key, _ => action(_snapshot.Servers, _countries));
        }
    }
}
