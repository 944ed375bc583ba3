/*
 * Offers reconnection through the app or a notification, which returns bool.
 */
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.Servers;

public interface IServerUnavailableHandler
{
    Task SuggestReconnectViaApp();
    Task<bool> SuggestReconnectViaNotification();
}
