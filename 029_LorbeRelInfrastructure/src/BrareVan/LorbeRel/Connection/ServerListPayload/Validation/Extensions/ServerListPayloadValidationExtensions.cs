using System.Linq;
using LorbeRel.Core.Models.Functional;
using Payload = LorbeRel.Core.Models.Servers.Version2.ServerListPayload;

namespace BrareVan.LorbeRel.Connection.ServerListPayload.Validation.Extensions;

public static class ServerListPayloadValidationExtensions
{
    /// <summary>
    /// A usable server list names, for every server, only groups and locations in the list's own
    /// tables.
    /// </summary>
    public static Result Validate(this Payload payload)
    {
        var groupIds = payload.Groups.Select(g => g.Id).ToHashSet();
        var locationIds = payload.Locations.Select(l => l.Id).ToHashSet();
        var broken = payload.Servers.FirstOrDefault(s =>
            s.GroupIDs.Any(id => !groupIds.Contains(id)) || s.LocationIDs.Any(id => !locationIds.Contains(id)));

        return broken == null
            ? Result.Ok()
            : Result.Fail($"Server {broken.Id} names a group or location the list does not hold.");
    }
}
