/*
 * Creates the app's server-group views from one shared picker and server-type grouping: countries,
 * categories, all cities, the P2P group and the current cached server list. Each Create call
 * returns new instances rather than reusing earlier ones.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Application.Core.Services.Servers
{
    public class JoinedServerGroups : ICompositeServerGroups
    {
        private readonly IServerPicker _serverPicker;
        private readonly IServerTypeGroups _serverTypeGroups;

        public JoinedServerGroups(IServerPicker serverPicker, IServerTypeGroups serverTypeGroups)
        {
            _serverPicker = serverPicker;
            _serverTypeGroups = serverTypeGroups;
        }

        /// <summary>
        /// Combines the country, category and all-cities views into one composite, in that order;
        /// ServersUpdateService passes it to the maintenance status check.
        /// </summary>
        public IServerGroups CreateCompositeServerGroups()
        {
            return new CompositeServerGroups(
                new Countries(_serverPicker, _serverTypeGroups),
                new Categories(_serverPicker, _serverTypeGroups),
                new Cities(
                    _serverPicker,
                    _serverTypeGroups.AllCities()));
        }

        public ICountriesServerGroups CreateCountries()
        {
            return new Countries(_serverPicker, _serverTypeGroups);
        }

        public ICategoriesServerGroups CreateCategories()
        {
            return new Categories(_serverPicker, _serverTypeGroups);
        }

        public IServerGroup CreateP2PServers()
        {
            return new P2PServers(_serverPicker);
        }

        /// <summary>
        /// Uses a default-constructed query, so the result is whatever the picker's cache returns
        /// for it.
        /// </summary>
        public async Task<ServerDescription[]> CreateCurrentServers()
        {
            var servers = await _serverPicker.CachedServersOrdered(new VpnServerQuery());
            return servers;
        }
    }
}
