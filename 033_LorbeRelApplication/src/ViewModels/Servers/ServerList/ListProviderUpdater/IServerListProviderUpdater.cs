/*
 * Asynchronously builds the complete array of connection targets for the server list.
 */
using System.Threading.Tasks;
using LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;

namespace LorbeRel.Application.ViewModels.Servers.ServerList.ListProviderUpdater;

public interface IServerListProviderUpdater
{
    Task<IConnectionTarget[]> BuildConnectionTargets();
}
