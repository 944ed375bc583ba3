/*
 * Names the stored sort choices: SectionKey is the settings prefix, and each property name serves
 * as the key for one group's sort type.
 */
namespace LorbeRel.Application.ViewModels.Servers.ServerList;

public class ServerListSortConfig
{
    public const string SectionKey = "ServerListSort";

    public ServerListSortType CountryGroupSortType { get; set; }

    public ServerListSortType ObfuscatedGroupSortType { get; set; }

    public ServerListSortType DoubleVpnGroupSortType { get; set; }

    public ServerListSortType OnionOverVpnGroupSortType { get; set; }
}
