/*
 * Serves device key and device UUID requests arriving as messages. OnAfterStartup registers three
 * command handlers and two query handlers, each of which forwards to the key provider or the UUID
 * provider, and Dispose removes the same five registrations. The query handlers replace null
 * provider results with empty values, so replies always carry a value.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Melranex.Communication.Pipes.PubSub;
using LorbeRel.Core.Contracts.Interfaces.Startup;

namespace LorbeRel.Infrastructure.DeviceKeys.Remote;

public class DeviceKeyRemoteHandler : IDisposable, IAfterStartup
{
    private readonly IDeviceKeyProvider _provider;
    private readonly IDeviceUuidProvider _uuidProvider;
    private readonly ICommandTarget _commandTarget;
    private readonly IQuery _queryTarget;

    public DeviceKeyRemoteHandler(
        IDeviceKeyProvider provider,
        IDeviceUuidProvider uuidProvider,
        ICommandTarget commandTarget,
        IQuery queryTarget)
    {
        _provider = provider;
        _uuidProvider = uuidProvider;
        _commandTarget = commandTarget;
        _queryTarget = queryTarget;
    }

    public Task OnAfterStartup()
    {
        _commandTarget.Add<GenerateDeviceKeys>(GenerateDeviceKeyCommandHandler);
        _commandTarget.Add<SaveDeviceUuid>(SaveDeviceUuidCommandHandler);
        _commandTarget.Add<DeleteDeviceUuid>(DeleteDeviceUuidCommandHandler);

        // Queries are keyed by their request and reply type pair, and Dispose unregisters them
        // with exactly the same pairs.
        _queryTarget.TryRegister<GetDeviceKey, string>(GetDeviceKeyQueryHandler);
        _queryTarget.TryRegister<GetDeviceUuid, Guid>(GetDeviceUuidQueryHandler);

        return Task.CompletedTask;
    }

    private Task GenerateDeviceKeyCommandHandler(GenerateDeviceKeys command, CancellationToken ct)
    {
        return _provider.GenerateKeys(command.UserId);
    }

    private Task SaveDeviceUuidCommandHandler(SaveDeviceUuid command, CancellationToken ct)
    {
        return _uuidProvider.SaveDeviceUuid(command.DeviceUuid, command.UserId);
    }

    private Task DeleteDeviceUuidCommandHandler(DeleteDeviceUuid command, CancellationToken ct)
    {
        // The command carries no data, so deletion is not scoped to a user id.
        return _uuidProvider.DeleteDeviceUuid();
    }

    private async Task<string> GetDeviceKeyQueryHandler(GetDeviceKey query)
    {
        // DeviceKeyType is a struct with static instances, so guards compare by record value
        // equality rather than constant patterns. For example, Public with UserId 5 returns user
        // 5's public key, or an empty string if the provider returns null. Fingerprint ignores
        // UserId and is not null-coalesced. Any other value, such as default(DeviceKeyType) with a
        // null KeyType, reaches the throw.
        return query.DeviceKeyType switch
        {
            var keyType when keyType == DeviceKeyType.Private => await _provider
                .GetPrivateKey(query.UserId)
                .ConfigureAwait(false) ?? string.Empty,
            var keyType when keyType == DeviceKeyType.Public => await _provider
                .GetPublicKey(query.UserId)
                .ConfigureAwait(false) ?? string.Empty,
            var keyType when keyType == DeviceKeyType.Fingerprint => await _provider
                .GetHardwareFingerprint()
                .ConfigureAwait(false),
            _ => throw new UnreachableException("Unexpected device key type!"),
        };
    }

    /// <summary>
    /// When no UUID is stored for the user, the reply is Guid.Empty.
    /// </summary>
    private async Task<Guid> GetDeviceUuidQueryHandler(GetDeviceUuid query)
    {
        return await _uuidProvider
                .GetDeviceUuid(query.UserId)
                .ConfigureAwait(false)
            ?? Guid.Empty;
    }

    /// <summary>
    /// Undoes each registration made in OnAfterStartup, one removal per message type.
    /// </summary>
    public void Dispose()
    {
        _commandTarget.Remove<GenerateDeviceKeys>();
        _commandTarget.Remove<SaveDeviceUuid>();
        _commandTarget.Remove<DeleteDeviceUuid>();

        _queryTarget.Unregister<GetDeviceKey, string>();
        _queryTarget.Unregister<GetDeviceUuid, Guid>();
    }
}
