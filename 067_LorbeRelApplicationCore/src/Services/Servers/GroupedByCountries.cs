/*
 * Builds one Country group per CountryModel. Each country wraps a Cities collection made from the
 * server-type groups' city grouping for that country and the configured server group. The same
 * picker and server group are passed to every country and city collection built.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Application.Core.Services.Servers
{
    public class GroupedByCountries : IServerGroups
    {
        private readonly IServerPicker _serverPicker;
        private readonly IServerTypeGroups _serverTypeGroups;
        private readonly ServerGroup _group;
        private readonly CountryModel[] _countries;

        public GroupedByCountries(
            IServerPicker serverPicker,
            IServerTypeGroups serverTypeGroups,
            ServerGroup group,
            CountryModel[] countries)
        {
            _serverPicker = serverPicker;
            _countries = countries;
            _serverTypeGroups = serverTypeGroups;
            _group = group;
        }

        /// <summary>
        /// Produces a new array on each call, in the same order as the countries array, so an empty
        /// countries array yields an empty result. Country ids, names and codes are copied from
        /// each model.
        /// </summary>
        public async Task<IServerGroup[]> Groups()
        {
            var list = new List<IServerGroup>();
            foreach (var country in _countries)
            {
                var cityGroups = new Cities(
                    _serverPicker,
                    _serverTypeGroups.GroupCountryCities(_group, country),
                    _group);
                list.Add(new Country(
                    country.CountryName,
                    country.CountryCode,
                    country.CountryId,
                    cityGroups,
                    _serverPicker,
                    _group));
            }

            return list.ToArray();
        }
    }
}
