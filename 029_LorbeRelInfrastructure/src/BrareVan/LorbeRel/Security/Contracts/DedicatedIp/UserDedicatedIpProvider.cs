using System.Linq;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.DedicatedIP;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Models.Servers;
using ServiceType = LorbeRel.Core.Models.Users.Contracts.ServiceType;

namespace BrareVan.LorbeRel.Security.Contracts.DedicatedIp;

#nullable enable
/// <summary>
/// The signed-in account's dedicated IPs and its dedicated IP subscription, read from the current
/// user; the connectable server is the first cached dedicated IP server the account owns.
/// </summary>
public sealed class UserDedicatedIpProvider : IUserDedicatedIpProvider
{
    private readonly ICurrentUser _currentUser;
    private readonly IServerStore _serverStore;

    public UserDedicatedIpProvider(ICurrentUser currentUser, IServerStore serverStore)
    {
        _currentUser = currentUser;
        _serverStore = serverStore;
    }

    public bool UserHasDedicatedIps => UserDedicatedIpServers.Length > 0;

    public bool UserHasOneDedicatedIp => UserDedicatedIpServers.Length == 1;

    public bool UserHasMultipleDedicatedIps => UserDedicatedIpServers.Length > 1;

    /// <summary>
    /// Only a dedicated IP subscription that has not expired counts.
    /// </summary>
    public bool UserHasDedicatedIpServiceSubscription => _currentUser.ServiceIsAvailable(ServiceType.DedicatedIP);

    public bool IsDedicatedIpServiceSubscriptionExpired => _currentUser.IsServiceSubscriptionExpired(ServiceType.DedicatedIP);

    public DedicatedIPServer[] UserDedicatedIpServers => _currentUser.DedicatedIpServers;

    /// <summary>
    /// Null when the account owns no dedicated IP server in the cached list.
    /// </summary>
    public async Task<ServerDescription> GetConnectableDedicatedIpServer()
    {
        var servers = await _serverStore.GetUserBoughtDedicatedIpServers().ConfigureAwait(false);
        return servers.FirstOrDefault()!;
    }
}
#nullable restore
