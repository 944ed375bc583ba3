using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace LorbeRel.Infrastructure.Map
{
    /// <summary>
    /// Country names (English) and two-letter ISO codes, from the regions .NET knows. Lookups ignore
    /// case; an unknown name or code gives null.
    /// </summary>
    public class CountryCodeRepository : ICountryCodeRepository
    {
        private readonly Lazy<Dictionary<string, string>> _codesByName;
        private readonly Lazy<Dictionary<string, string>> _namesByCode;

        public CountryCodeRepository()
        {
            _namesByCode = new Lazy<Dictionary<string, string>>(LoadRegions);
            _codesByName = new Lazy<Dictionary<string, string>>(() => _namesByCode.Value
                .GroupBy(pair => pair.Value, StringComparer.OrdinalIgnoreCase)
                .ToDictionary(group => group.Key, group => group.First().Key, StringComparer.OrdinalIgnoreCase));
        }

        public string GetCountryCode(string countryName) =>
            countryName != null && _codesByName.Value.TryGetValue(countryName, out var code) ? code : null;

        public string GetCountryName(string countryCode) =>
            countryCode != null && _namesByCode.Value.TryGetValue(countryCode, out var name) ? name : null;

        public string[] GetAllCountryCodes() => _namesByCode.Value.Keys.OrderBy(code => code, StringComparer.Ordinal).ToArray();

        public string[] GetAllCountryNames() => _codesByName.Value.Keys.OrderBy(name => name, StringComparer.Ordinal).ToArray();

        private static Dictionary<string, string> LoadRegions()
        {
            var regions = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var culture in CultureInfo.GetCultures(CultureTypes.SpecificCultures))
            {
                RegionInfo region;
                try
                {
                    region = new RegionInfo(culture.Name);
                }
                catch (ArgumentException)
                {
                    continue;
                }

                // Two letters only: three-character names are UN M.49 areas, not countries.
                if (region.TwoLetterISORegionName.Length == 2 && region.TwoLetterISORegionName.All(char.IsLetter))
                {
                    regions.TryAdd(region.TwoLetterISORegionName.ToUpperInvariant(), region.EnglishName);
                }
            }

            return regions;
        }
    }
}
