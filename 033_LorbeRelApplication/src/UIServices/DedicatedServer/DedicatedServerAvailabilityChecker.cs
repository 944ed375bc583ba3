/*
 * Reports a dedicated server as available exactly when ServiceIsAvailable says the current user
 * has the StaticIp service type.
 */
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts;
using LorbeRel.Core.Interfaces.DedicatedServer;
using LorbeRel.Core.Models.Users.Contracts;

namespace LorbeRel.Application.UIServices.DedicatedServer;

public sealed class DedicatedServerAvailabilityChecker(ICurrentUser currentUser) : IDedicatedServerAvailabilityChecker
{
    public bool IsDedicatedServerAvailable()
    {
        return currentUser.ServiceIsAvailable(ServiceType.StaticIp);
    }
}
