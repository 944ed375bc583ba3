/*
 * Represents one country as a server group that takes its best-server behaviour from
 * BestServerGroup, built with the picker, group and country id. Its child groups are whatever the
 * injected city collection yields. It also holds the name, code, id and server group for callers.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Resources;

namespace LorbeRel.Application.Core.Services.Servers
{
    public class Country : BestServerGroup, ICountryServerGroup
    {
        private readonly IServerGroups _cities;

        public Country(
            string name,
            string code,
            int countryId,
            IServerGroups cities,
            IServerPicker serverPicker,
            ServerGroup group = ServerGroup.Unknown)
            : base(serverPicker, group, countryId)
        {
            Name = name;
            CountryCode = code;
            CountryId = countryId;
            _cities = cities;
            ServerGroup = group;
        }

        public string CountryCode { get; }

        public int CountryId { get; }

        public ServerGroup ServerGroup { get; }

        /// <summary>
        /// Child groups come from the injected city collection on every call and are not cached
        /// here.
        /// </summary>
        public override Task<IServerGroup[]> Groups()
        {
            return _cities.Groups();
        }
    }
}
