/*
 * Decides whether one connection target matches a filter string.
 */
namespace LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;

public interface IConnectionTargetSearchFilter
{
    bool Matches(IConnectionTarget item, string filter);
}
