/*
 * Looks up a country code's aliases and checks whether a filter string matches any of them.
 */
namespace LorbeRel.Application.ViewModels.Servers.ServerList;

public interface ICountryAliasProvider
{
    string[] GetAliases(string countryCode);
    bool HasMatchingAlias(string countryCode, string filter);
}
