/*
 * Builds a list of country identities ordered by a fixed popularity ranking from the current
 * country server groups, and caches it behind an async lock. Each call takes the lock and fetches
 * the groups. It returns the cached array if the group count has not changed since the last build.
 * Otherwise it walks the ranking, keeps only ids that exist among the groups, and stores the new
 * array and count together.
 */
using System.Linq;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Concurrency;

namespace LorbeRel.Application.Services.Servers;

public class CountryIdentitiesProvider : ICountryIdentitiesProvider
{
    /// <summary>
    /// The ranking that drives the result order. Ids missing from the current groups are skipped,
    /// but Order stays each id's index in this array, so Order values can have gaps: if the second
    /// id is absent, the third one still gets Order 2.
    /// </summary>
    private static readonly int[] _orderedByPopularityCountryIds =
    [
        228,
		227,
        38,
        81,
        74,
        108,
        13,
        153,
        106,
        209,
        202,
        21,
        100,
        208,
        104,
        30,
        140,
        2,
        174,
        114,
        97,
        195,
        14,
        163,
        226,
        179,
        58,
        101,
        211,
        10,
        175,
        57,
        47,
        73,
        84,
        220,
        214,
        200,
        156,
        105,
        225,
        131,
        126,
        99,
        33,
        98,
        234,
        172,
        159,
        5,
        125,
        56,
        43,
        1,
        3,
        192,
        68,
        54,
        147,
        165,
        149,
        18,
        80,
        52,
        196,
        36,
        119,
        65,
        61,
        143,
        191,
        64,
        111,
        15,
        63,
        27,
        11,
        171,
        244,
        16,
        233,
        110,
        197,
        142,
        168,
        134,
        24,
        128,
        82,
        6,
        26,
        152,
        243,
        69,
        120,
        231,
        144,
        219,
        116,
        17,
        177,
        124,
        85,
        230,
        203,
        176,
        89,
        107,
        103,
        96,
        22,
        40,
        170,
        109,
        48,
        25,
        137,
        169,
        32,
        218,
        146,
        118,
        199,
        88,
        148,
        181,
        123,
        212,
        138,
    ];

    private readonly ICountriesServerGroups _countriesServerGroups;
    private readonly AsyncLock _lock;
    private CountryIdentity[]? _cachedOrderedCountries;
    /// <summary>
    /// Group count at the last build and the only cache key. New contents with the same count reuse
    /// the cached array.
    /// </summary>
    private int _cachedCountryGroupCount;

    public CountryIdentitiesProvider(ICountriesServerGroups countriesServerGroups)
    {
        _countriesServerGroups = countriesServerGroups;
        _lock = new AsyncLock();
    }

    public async Task<CountryIdentity[]> GetCountriesOrderedByPopularity()
    {
        // The lock keeps fetch, compare and rebuild as one step, so concurrent callers cannot
        // interleave writes to the two cache fields.
        using var _ = await _lock.LockAsync().ConfigureAwait(false);
        var allCountries = await _countriesServerGroups.Groups().ConfigureAwait(false);
        if (_cachedOrderedCountries != null && _cachedCountryGroupCount == allCountries.Length)
        {
            return _cachedOrderedCountries;
        }

        // Several groups can share a CountryId. Grouping first keeps the first of them, so
        // ToDictionary never meets a duplicate key.
        var countriesById = allCountries
            .GroupBy(country => country.CountryId)
            .ToDictionary(group => group.Key, group => group.First());
        var result = _orderedByPopularityCountryIds
            .Select((countryId, order) =>
            {
                if (!countriesById.TryGetValue(countryId, out var country))
                {
                    // Unmatched ids become null here and are dropped by OfType below.
                    return null;
                }
                return new CountryIdentity
                {
                    Id = countryId,
                    Name = country.Name,
                    DisplayName = country.Name,
                    Order = order,
                    CountryCode = country.CountryCode,
                };
            })
            .OfType<CountryIdentity>()
            .ToArray();
        _cachedCountryGroupCount = allCountries.Length;
        _cachedOrderedCountries = result;

        return _cachedOrderedCountries;
    }
}
