/*
 * Reconnects to the previous server, optionally with the analytics key that triggered it. The
 * interface and both overloads are marked Obsolete.
 */
using System;
using System.Threading.Tasks;
namespace LorbeRel.Core.Interfaces.Settings
{
    [Obsolete("WVPN-4946. Simplify reconnect logic.")]
    public interface IReconnectionManager
    {
        [Obsolete("WVPN-4946. Simplify reconnect logic.")]
        Task ReconnectToPreviousServer();
        [Obsolete("WVPN-4946. Simplify reconnect logic.")]
        Task ReconnectToPreviousServer(string triggeredByAnalyticsKey);
    }
}
