/*
 * Answers dedicated-IP questions about the current user: whether they have none, one or several
 * dedicated IPs, the state of the dedicated IP subscription and the servers themselves. It also
 * picks, asynchronously, a server description to connect to.
 */
using System.Threading.Tasks;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.DedicatedIP;
using LorbeRel.Core.Models.Servers;

namespace BrareVan.LorbeRel.Security.Contracts.DedicatedIp;

public interface IUserDedicatedIpProvider
{
    bool UserHasDedicatedIps { get; }

    bool UserHasOneDedicatedIp { get; }

    bool UserHasMultipleDedicatedIps { get; }

    bool UserHasDedicatedIpServiceSubscription { get; }

    bool IsDedicatedIpServiceSubscriptionExpired { get; }

    DedicatedIPServer[] UserDedicatedIpServers { get; }

    Task<ServerDescription> GetConnectableDedicatedIpServer();
}
