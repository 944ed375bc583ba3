/*
 * Pairs a VPN state with the server description and connection parameters behind it. Each accessor
 * reads a nested value through a null-conditional chain, so a null link anywhere gives an empty
 * string or a default ServerGroup instead of an exception.
 */
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Core.Models.UiStates
{
    public class UiConnectionState
    {
        public UiConnectionState(VpnState state, ServerDescription serverDescription, UiConnectParameters connectionParameters)
        {
            State = state;
            ServerDescription = serverDescription;
            ConnectionParameters = connectionParameters;
        }

        public VpnState State { get; }

        public UiConnectParameters ConnectionParameters { get; }

        public ServerDescription ServerDescription { get; }


        public string RecentName() => ConnectionParameters?.RecentName ?? string.Empty;

        /// <summary>
        /// Gives the default value of ServerGroup when ServerDescription, MetaData or Category()
        /// yields null.
        /// </summary>
        public ServerGroup ServerCategory() => ServerDescription?.MetaData?.Category() ?? default;

        public string ServerCountryCode() => ServerDescription?.MetaData?.CountryCode ?? string.Empty;

        public string ServerName() => ServerDescription?.ServerConnectRelatedInfo?.Name ?? string.Empty;
    }
}
