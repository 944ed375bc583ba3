/*
 * Carries a connect command's argument, an optional connection target plus the ConnectionSource it
 * came from.
 */
using LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;
using LorbeRel.Core.Models.Analytics;

namespace LorbeRel.Application.ViewModels.Servers.ServerList.CommandParameters
{
    public record ConnectCommandParameters(IConnectionTarget? Target, ConnectionSource Source);
}
