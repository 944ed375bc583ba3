/*
 * Builds the auto-connect entries for one country. A fastest-server entry comes first, then city
 * entries when the country has more than one city, then its servers. Each section after the first
 * is preceded by a label separator. GetCities and GetAutoConnectBestServerItem return the city
 * entries and the fastest-server entry on their own. Every call reads servers and cities fresh
 * from the country group.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MediatR;
using LorbeRel.Application.Core.Services.Servers;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Application.Core.ViewModels.Settings.AutoConnect
{
    public class AutoConnectCountry : AutoConnectGroup
    {
        private readonly ICountryServerGroup _country;

        /// <summary>
        /// The country code serves as the icon id, and the name serves as both display name and
        /// group id.
        /// </summary>
        public AutoConnectCountry(ICountryServerGroup country)
            : base(country.Name, country.CountryCode, country.Name)
        {
            _country = country;
        }

        public override async Task<IEnumerable<AutoConnectGroupItem>> GetItems()
        {
            var servers =
                (await _country.Servers()).ToList();
            var cities =
                (await _country.Groups()).ToList();

            var groupItems = new List<AutoConnectGroupItem>
                             {
                                 new AutoConnectBestServerItem(_country.Name, _country.Name)
                             };
            // A single city adds nothing beyond the country itself, so cities are listed only when
            // there are at least two; non-city subgroups are skipped.
            if (cities.Count > 1)
            {
                groupItems.Add(new AutoConnectLabelItem());
                foreach (var city in cities)
                {
                    if (city is ICityServerGroup cityGroup)
                    {
                        groupItems.Add(new AutoConnectCity(cityGroup.Name));
                    }
                }
            }

            if (servers.Any())
            {
                groupItems.Add(new AutoConnectLabelItem());

                // Servers keep the order the group returns them in, whereas dedicated-IP
                // categories sort theirs by name.
                servers.ForEach(s => groupItems.Add(new AutoConnectServer(s.Describe())));
            }

            return groupItems;
        }

        public virtual async Task<IEnumerable<AutoConnectGroupItem>> GetCities()
        {
            var groupItems = new List<AutoConnectGroupItem>();

            var cities =
                (await _country.Groups()).ToList();
      
            // Uses the same at-least-two-cities rule as GetItems, so a one-city country returns an
            // empty list.
            if (cities.Count > 1)
            {
                foreach (var city in cities)
                {
                    if (city is ICityServerGroup cityGroup)
                    {
                        groupItems.Add(new AutoConnectCity(cityGroup.Name));
                    }
                }
            }

            return groupItems;
        }

        /// <summary>
        /// Returns the same fastest-server entry that GetItems puts first, with the country name
        /// used as both group name and group id.
        /// </summary>
        public async Task<AutoConnectGroupItem> GetAutoConnectBestServerItem()
        {
            var groupItems = new List<AutoConnectGroupItem>
                             {
                                 new AutoConnectBestServerItem(_country.Name, _country.Name)
                             };

            return groupItems.FirstOrDefault();
        }
    }
}
