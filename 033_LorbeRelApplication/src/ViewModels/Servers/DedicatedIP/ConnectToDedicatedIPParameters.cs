/*
 * Carries the server to connect to and a connection source, which may be null.
 */
using LorbeRel.Application.ViewModels.Servers.ServerList.Models;
using LorbeRel.Core.Models.Analytics;

namespace LorbeRel.Application.ViewModels.Servers.DedicatedIP;

public record ConnectToDedicatedIPParameters(Server Server, ConnectionSource? Source);
