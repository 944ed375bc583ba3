using System;
using System.Security.Cryptography;
using Liberation.OS;
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Models.Authentication;

namespace LorbeRel.Infrastructure.NotificationCenter;

/// <summary>
/// One id per user on this machine: the SHA-256 (lowercase hex) of the machine GUID and the user
/// id, so the same user gets a different id on another machine and the id reveals neither.
/// </summary>
public class UniqueMachineUserIdGenerator : IUniqueMachineUserIdGenerator
{
    private readonly IOsInfoRetriever _osInfoRetriever;

    public UniqueMachineUserIdGenerator(IOsInfoRetriever osInfoRetriever)
    {
        _osInfoRetriever = osInfoRetriever;
    }

    public string GetUniqueAppUserId(User user)
    {
        var machineId = _osInfoRetriever.TryGetMachineGuid(out var machineGuid) && !string.IsNullOrEmpty(machineGuid)
            ? machineGuid
            : Environment.MachineName;

        using var sha256 = SHA256.Create();
        return sha256.HashValueToHex($"{machineId}:{user.Id}");
    }
}
