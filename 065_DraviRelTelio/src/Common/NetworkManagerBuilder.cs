/*
 * Extension that builds a network manager whose command runner logs through the given telio's log
 * action.
 */
using DraviRel.Telio.Results;

namespace DraviRel.Telio.Common
{
    public static class NetworkManagerBuilder
    {
        public static INetworkManagement TelioNetworkManagement(this ITelio telio) =>
            new NetworkManagement(new CommandRunner(new TelioLogging { LogAction = telio.OnLogAction }));
    }
}
