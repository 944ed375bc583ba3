/*
 * Three filter outcomes. Empty is first, so it is the default value.
 */
namespace LorbeRel.Application.ViewModels.Servers.ServerList;

public enum FilterState
{
    Empty,
    NoResultFound,
    ResultFound,
}
