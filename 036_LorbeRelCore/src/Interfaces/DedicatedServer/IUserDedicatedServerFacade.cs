/*
 * Answers availability, expiry and connectability questions about the dedicated server
 * subscription, and looks up a ServerDescription by uuid string.
 */
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Core.Interfaces.DedicatedServer;

public interface IUserDedicatedServerFacade
{
    bool IsDedicatedServerSubscriptionAvailable();

    bool IsDedicatedServerSubscriptionExpired();

    bool HasConnectableServer();

    ServerDescription FindByUuid(string uuid);
}
