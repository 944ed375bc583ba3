/*
 * Two sort orders. Popularity is first, so it is the default value.
 */
namespace LorbeRel.Application.ViewModels.Servers.ServerList;

public enum ServerListSortType
{
    Popularity,
    AToZ
}
