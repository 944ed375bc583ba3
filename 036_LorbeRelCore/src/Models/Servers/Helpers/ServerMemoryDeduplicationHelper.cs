/*
 * Shrinks memory held by a server list by passing each server's locations, groups, specification
 * values and strings through deduplicators, then forcing a full collection. The deduplicators are
 * created per Deduplicate call, so sharing spans the servers of one call but not separate calls.
 * Servers are changed in place and nothing is returned.
 */
using System;
using System.Collections.Generic;
using LorbeRel.Core.Models.Servers.Contracts;
using LorbeRel.Core.Tools;
using LorbeRel.Shared;

namespace LorbeRel.Core.Models.Servers.Helpers
{
    using ServerGroup = LorbeRel.Core.Models.Servers.Contracts.ServerGroup;

    public static class ServerMemoryDeduplicationHelper
    {
        public static void Deduplicate(IEnumerable<Server> servers)
        {
            // Locations are folded by their own id, so only servers sharing a location share one
            // instance.
            var locations = new ValuesDeduplicationById<ServerLocation>(loc => loc.Id);
            var groups = new ValuesDeduplicationById<ServerGroup>(group => group.Id);
            var specificationValues = new ValuesDeduplicationById<Value>(serverSpecValue => serverSpecValue.Id);
            // One StringDeduplication serves every text field below, from specifications,
            // countries and technology metadata alike.
            var texts = new StringDeduplication();

            servers.ForEach(server =>
            {
                locations.FoldArrayInstances(server.Locations);
                groups.FoldArrayInstances(server.Groups);
                foreach (var spec in server.Specifications)
                {
                    spec.Identifier = texts.UniqueInstance(spec.Identifier);
                    spec.Title = texts.UniqueInstance(spec.Title);
                    specificationValues.FoldArrayInstances(spec.Values);
                }
                foreach (var location in server.Locations)
                {
                    location.Country.Code = texts.UniqueInstance(location.Country.Code);
                    location.Country.Name = texts.UniqueInstance(location.Country.Name);
                }
                foreach (var tech in server.Technologies)
                {
                    // An empty metadata array is swapped for the shared Array.Empty instance, so
                    // servers without metadata do not each keep their own empty array.
                    if (tech.Metadata.Length == 0) tech.Metadata = Array.Empty<ServerMetadata>();
                    foreach (var techMetadata in tech.Metadata)
                    {
                        techMetadata.Name = texts.UniqueInstance(techMetadata.Name);
                        techMetadata.Value = texts.UniqueInstance(techMetadata.Value.ToString());
                    }
                }
            });

            // Blocking, compacting generation 2 collection so the replaced duplicate objects are
            // reclaimed right after the pass.
            GC.Collect(2, GCCollectionMode.Forced, true, true);
        }
    }
}
