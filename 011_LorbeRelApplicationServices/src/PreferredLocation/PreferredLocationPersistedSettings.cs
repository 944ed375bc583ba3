/*
 * Wraps IConnectionConfigFacade to read and write the preferred-location query and the flag that
 * marks the fastest server as chosen. Reading the query turns a stored SpecialUsOrFastest group
 * into Fastest and saves it back. The overloads build queries with VpnServerQueryBuilder. The
 * plain query setters leave the flag alone, while the combined setter and the dedicated setter
 * also clear it.
 */
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Resources;

namespace LorbeRel.Application.Services.PreferredLocation
{
    public class PreferredLocationPersistedSettings : IPreferredLocationPersistedSettings
    {
        private readonly IConnectionConfigFacade _connectionPreferences;

        public PreferredLocationPersistedSettings(
            IConnectionConfigFacade connectionPreferences)
        {
            _connectionPreferences = connectionPreferences;
        }

        public async Task<VpnServerQuery> GetPreferredLocationQuery()
        {
            var query = await _connectionPreferences.GetPreferredLocationQuery();

            // Saving the change makes the conversion happen once: later reads get Fastest straight
            // from storage, and the query returned here already holds the new group.
            if (query.ServerGroup == ServerGroup.SpecialUsOrFastest)
            {
                query.ServerGroup = ServerGroup.Fastest;
                await _connectionPreferences.SetPreferredLocationQuery(query);
            }

            return query;
        }

        public Task SetPreferredLocationQuery(VpnServerQuery query)
        {
            return _connectionPreferences.SetPreferredLocationQuery(query);
        }

        public Task<bool> GetIsFastestChosenForPreferredLocation()
        {
            return _connectionPreferences.GetIsFastestChosenForPreferredLocation();
        }

        public async Task SetIsFastestChosenForPreferredLocation(bool fastest)
        {
            if (await GetIsFastestChosenForPreferredLocation() == fastest)
            {
                return; // no need to set it again
            }

            await _connectionPreferences.SetIsFastestChosenForPreferredLocation(fastest);
        }

        /// <summary>
        /// Only the query changes here; the fastest-chosen flag keeps its stored value.
        /// </summary>
        public Task SetPreferredLocationQuery(ServerGroup serverGroup, int? countryId = null, int? cityId = null, int? serverId = null)
        {
            VpnServerQuery query = new VpnServerQueryBuilder()
                .OfServerGroup(serverGroup)
                .InCountry(countryId)
                .InCity(cityId)
                .InSpecificServer(serverId)
                .Build();

            return SetPreferredLocationQuery(query);
        }

        public async Task SetPreferredLocationQueryAndDisableIsFastestChosenForPreferredLocation(
            ServerGroup serverGroup, int? countryId = null, int? cityId = null, int? serverId = null)
        {
            VpnServerQuery query = new VpnServerQueryBuilder()
                .OfServerGroup(serverGroup)
                .InCountry(countryId)
                .InCity(cityId)
                .InSpecificServer(serverId)
                .Build();

            // These are two separate writes with no rollback, so if the second fails, the new
            // query is stored while the flag keeps its old value. The flag is written directly, so
            // it is written even when already false, unlike in
            // SetIsFastestChosenForPreferredLocation.
            await _connectionPreferences.SetPreferredLocationQuery(query);
            await _connectionPreferences.SetIsFastestChosenForPreferredLocation(false);
        }

        public async Task SetDedicatedServerPreferredLocationQuery(int? countryId, int? cityId, string dedicatedServerUuid)
        {
            // A dedicated query carries the server's UUID rather than a server id;
            // BestServerProvider's fetch looks up dedicated servers by that UUID.
            VpnServerQuery query = new VpnServerQueryBuilder()
                .OfServerGroup(ServerGroup.Dedicated)
                .InCountry(countryId)
                .InCity(cityId)
                .InSpecificDedicatedServerUuid(dedicatedServerUuid)
                .Build();

            await _connectionPreferences.SetPreferredLocationQuery(query);
            await _connectionPreferences.SetIsFastestChosenForPreferredLocation(false);
        }
    }
}
