/*
 * Persists the preferred connection location: a fastest-chosen flag and a server query, set whole
 * or built from a server group and optional ids.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Core.Interfaces.Settings
{
    public interface IPreferredLocationPersistedSettings
    {
        Task SetIsFastestChosenForPreferredLocation(bool fastest);

        Task SetPreferredLocationQuery(VpnServerQuery query);

        Task<bool> GetIsFastestChosenForPreferredLocation();

        Task<VpnServerQuery> GetPreferredLocationQuery();

        Task SetPreferredLocationQuery(
            ServerGroup serverGroup,
            int? countryId = null,
            int? cityId = null,
            int? serverId = null);

        /// <summary>
        /// The dedicated server variant identifies the server by a string UUID instead of an int
        /// id.
        /// </summary>
        Task SetDedicatedServerPreferredLocationQuery(int? countryId, int? cityId, string dedicatedServerUuid);

        /// <summary>
        /// Sets the query and turns the fastest flag off in one call.
        /// </summary>
        Task SetPreferredLocationQueryAndDisableIsFastestChosenForPreferredLocation(
            ServerGroup serverGroup,
            int? countryId = null,
            int? cityId = null,
            int? serverId = null);
    }
}
