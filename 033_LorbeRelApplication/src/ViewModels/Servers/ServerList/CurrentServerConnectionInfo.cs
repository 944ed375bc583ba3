/*
 * Pairs the server in use with its connection state and an optional dedicated-server identifier.
 */
using LorbeRel.Core.Models.Servers;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models.DedicatedServers;

namespace LorbeRel.Application.ViewModels.Servers.ServerList;

public record CurrentServerConnectionInfo(ServerDescription Server, ConnectionState State, string? DedicatedServerUuid = null);
