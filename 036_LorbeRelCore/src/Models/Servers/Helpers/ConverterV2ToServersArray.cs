/*
 * Turns a version-2 server list payload, where each server refers to shared locations,
 * technologies and groups by id, into a flat Server array. First it builds id lookups for the
 * shared tables, then it resolves every server's references through them.
 */
using LorbeRel.Shared;
using System.Collections.Generic;
using System.Linq;
using LorbeRel.Core.Models.Servers.Contracts;
using LorbeRel.Core.Models.Servers.Version2;

namespace LorbeRel.Core.Models.Servers.Helpers;

public static class ConverterV2ToServersArray
{
    private static ServerTechnology MappedTechnology(ServerTechnologyV2 serverV2ItemTechnology,
        Dictionary<int, ServerTechnology> technologiesDictionary)
    {
        // Id and Type come from the shared technology table, while Metadata and Status come from
        // the server's own entry. An id missing from the table throws KeyNotFoundException.
        ServerTechnology serverTechnology = technologiesDictionary[serverV2ItemTechnology.Id];

        return new ServerTechnology
        {
            Id = serverTechnology.Id,
            Metadata = serverV2ItemTechnology.Metadata,
            Type = serverTechnology.Type,
            Pivot = new ServerTechnologyPivot
            {
                Status = serverV2ItemTechnology.Status
            },
        };
    }

    public static Server[] Convert(ServerListPayload serverListPayloadV2)
    {
        // ToDictionary throws ArgumentException if two entries share an id, so a payload with
        // duplicate ids fails the whole conversion.
        Dictionary<int, ServerLocation> locationDict = serverListPayloadV2.Locations.ToDictionary(l => l.Id);
        Dictionary<int, ServerTechnology> techDict = serverListPayloadV2.Technologies.ToDictionary(t => t.Id);
        Dictionary<int, LorbeRel.Core.Models.Servers.Contracts.ServerGroup> groupDict =
            serverListPayloadV2.Groups.ToDictionary(g => g.Id);

        return serverListPayloadV2.Servers
            .SelectToArray(s2 => new Server
            {
                Id = s2.Id,
                HostName = s2.HostName,
                Station = s2.Station,
                Status = s2.Status,
                Name = s2.Name,
                Load = s2.Load,
                Specifications = s2.Specifications,
                Locations = s2.LocationIDs.SelectToArray(l => locationDict[l]),
                Technologies = s2.Technologies.SelectToArray(
                    t => MappedTechnology(t, techDict)),
                Groups = s2.GroupIDs.SelectToArray(g => groupDict[g])
            });
    }
}
