/*
 * Supplies the dedicated IP specialty group and the list of its servers.
 */
using LorbeRel.Application.ViewModels.Servers.ServerList.Models;

namespace LorbeRel.Application.ViewModels.Servers.ServerList;

public interface IDedicatedIPServerListFetcher
{
    SpecialtyGroup GetDedicatedIPServersSpecialtyGroup();

    Server[] GetDedicatedIPServerList();
}
