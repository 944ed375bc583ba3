using LorbeRel.Core.Models.Vpn;
using Melranex.Communication.Pipes.PubSub;

namespace BrareVan.LorbeRel.Connection.Contracts.Requests;

/// <summary>
/// Asks the service for the current VPN connection state.
/// </summary>
public readonly record struct GetVpnConnectionState : IQueryRequest<VpnState>;
