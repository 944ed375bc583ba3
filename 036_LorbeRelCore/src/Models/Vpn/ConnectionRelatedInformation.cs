/*
 * Immutable record bundling a connection attempt's id, target, query, retry and new-flow flags,
 * and prior connection.
 */
using System;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Core.Models.Vpn;

public record ConnectionRelatedInformation(
    Guid ConnectionId,
    ServerDescription TargetServer,
    VpnServerQuery VpnServerQuery,
    bool IsRetry,
    bool InitiateNewFlow,
    PreviousConnectionInformation PreviousConnectionInformation);
