/*
 * Answers dedicated IP questions about the current user by reading ICurrentUser's services and its
 * DedicatedServers list, and maps a matched server into a ServerDescription.
 */
using System;
using System.Linq;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts;
using LorbeRel.Core.Interfaces.DedicatedServer;
using LorbeRel.Core.Models.Servers;
using BrareVan.LorbeRel.Vpn.Helpers;
using LorbeRel.Core.Models.Users.Contracts;

namespace LorbeRel.Application.UIServices.DedicatedServer;

public sealed class UserDedicatedServerFacade : IUserDedicatedServerFacade
{
    private readonly ICurrentUser _currentUser;

    public UserDedicatedServerFacade(ICurrentUser currentUser)
    {
        _currentUser = currentUser;
    }

    public bool IsDedicatedServerSubscriptionAvailable()
    {
        return _currentUser.ServiceIsAvailable(ServiceType.DedicatedIP);
    }

    public bool IsDedicatedServerSubscriptionExpired()
    {
        return _currentUser.IsServiceSubscriptionExpired(ServiceType.DedicatedIP);
    }

    public bool HasConnectableServer()
    {
        // False when the user has no dedicated servers.
        return _currentUser.DedicatedServers.Any(x => x.IsConnectableServer);
    }

    public ServerDescription? FindByUuid(string uuid)
    {
        // The Uuid match ignores case and takes the first hit, so "ABC" finds a server stored as
        // "abc"; when nothing matches, null is returned without mapping.
        var dedicatedServer = _currentUser.DedicatedServers.FirstOrDefault(x => x.Uuid.Equals(uuid, StringComparison.OrdinalIgnoreCase));
        if (dedicatedServer == null)
        {
            return null;
        }

        return ServerDescriptionMapper.MapToServerDescription(dedicatedServer);
    }
}
