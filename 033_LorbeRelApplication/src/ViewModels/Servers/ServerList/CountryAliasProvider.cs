/*
 * Maps lower-cased country codes to fixed alias lists, so country searches also match alternative,
 * native and informal names.
 */
using LorbeRel.Shared;

namespace LorbeRel.Application.ViewModels.Servers.ServerList;

public class CountryAliasProvider : ICountryAliasProvider
{
    public string[] GetAliases(string countryCode)
    {
        // Lower-casing makes "GB" and "gb" find the same list; an unknown code gives an empty
        // array, so HasMatchingAlias returns false.
        return _aliases.TryGetValue(countryCode.ToLower(), out var aliases)
            ? aliases
            : [];
    }

    public bool HasMatchingAlias(string countryCode, string filter)
    {
        // Matches when any alias contains the text ignoring case, so "brit" matches the gb list.
        return GetAliases(countryCode).Any(x => x.ContainsIgnoringCase(filter));
    }

    private readonly Dictionary<string, string[]> _aliases = new()
    {
        ["gb"] = ["uk", "gb", "Britain", "Great Britain", "England"],
        ["us"] = ["usa", "United States of America", "America", "Estados"],
        ["ae"] = ["uae", "emirati"],
        ["au"] = ["dandi", "kangaroo"],
        ["nl"] = ["Holland"],
        ["mx"] = ["México"],
        ["at"] = ["Österreich"],
        ["ch"] = ["Svizzera"],
        ["se"] = ["Sverige"],
        ["es"] = ["Espana", "España"],
        ["br"] = ["Brasil"],
        ["in"] = ["Bharat"]
    };
}
