/*
 * Four server groups, each of which keeps its own sort type.
 */
namespace LorbeRel.Application.ViewModels.Servers.ServerList;

public enum ServerListSortGroup
{
    Country,
    Obfuscated,
    DoubleVpn,
    OnionOverVpn,
}
