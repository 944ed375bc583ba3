/*
 * Immutable record of the previous target server and whether the query has changed since.
 */
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Core.Models.Vpn;

public record PreviousConnectionInformation(ServerDescription TargetServer, bool IsQueryChanged);
