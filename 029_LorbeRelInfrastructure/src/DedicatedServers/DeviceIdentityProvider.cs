/*
 * Supplies the current user's device keys and hardware fingerprint by querying another process
 * over pipes. Public and private key lookups fall back to sending a GenerateDeviceKeys command and
 * querying once more when the first answer is empty, and return null if it is still empty. Pipe
 * failures are turned into DedicatedServerRegistrationException by one shared mapping.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Melranex.Communication.Pipes;
using Melranex.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using LorbeRel.Infrastructure.DeviceKeys.Remote;
using LorbeRel.Infrastructure.Servers.DedicatedServers.Exceptions;

namespace LorbeRel.Infrastructure.DedicatedServers;

public sealed class DeviceIdentityProvider : IDeviceIdentityProvider
{
    /// <summary>
    /// Every query and command is scoped to this user's Id, read again on each call.
    /// </summary>
    private readonly ICurrentUser _currentUser;
    private readonly ICommandSource _commandSource;
    private readonly IQuery _query;

    public DeviceIdentityProvider(
        ICommandSource commandSource,
        IQuery querySource,
        ICurrentUser currentUser)
    {
        _currentUser = currentUser;
        _commandSource = commandSource;
        _query = querySource;
    }

    /// <summary>
    /// At most two queries with one generation command between them: an empty answer, then
    /// generation, then a non-empty answer returns that key, while a second empty answer returns
    /// null rather than an empty string.
    /// </summary>
    public async Task<string?> GetPublicKey(CancellationToken ct)
    {
        var publicKey = await QueryPublicKey(ct).ConfigureAwait(false);
        if (!string.IsNullOrEmpty(publicKey))
        {
            return publicKey;
        }

        await _commandSource
            .Command(
                new GenerateDeviceKeys(_currentUser.User.Id),
                ToException,
                ct)
            .ConfigureAwait(false);

        publicKey = await QueryPublicKey(ct).ConfigureAwait(false);
        return string.IsNullOrEmpty(publicKey) ? null : publicKey;
    }

    /// <summary>
    /// Mirrors GetPublicKey and sends the same GenerateDeviceKeys command, so either lookup can
    /// create the keys the other reads.
    /// </summary>
    public async Task<string?> GetPrivateKey(CancellationToken ct)
    {
        var privateKey = await QueryPrivateKey(ct).ConfigureAwait(false);
        if (!string.IsNullOrEmpty(privateKey))
        {
            return privateKey;
        }

        await _commandSource
            .Command(
                new GenerateDeviceKeys(_currentUser.User.Id),
                ToException,
                ct)
            .ConfigureAwait(false);

        privateKey = await QueryPrivateKey(ct).ConfigureAwait(false);
        return string.IsNullOrEmpty(privateKey) ? null : privateKey;
    }

    /// <summary>
    /// Has no generation fallback and returns whatever the query yields, unlike the two key
    /// lookups.
    /// </summary>
    public async Task<string> GetHardwareFingerprint(CancellationToken ct)
    {
        return await _query.Query<GetDeviceKey, string>(
            new GetDeviceKey(DeviceKeyType.Fingerprint, _currentUser.User.Id),
            ToException,
            ct: ct).ConfigureAwait(false);
    }

    private async Task<string?> QueryPublicKey(CancellationToken ct)
    {
        return await _query.Query<GetDeviceKey, string>(
            new GetDeviceKey(DeviceKeyType.Public, _currentUser.User.Id),
            ToException,
            ct: ct).ConfigureAwait(false);
    }

    private async Task<string?> QueryPrivateKey(CancellationToken ct)
    {
        return await _query.Query<GetDeviceKey, string>(
            new GetDeviceKey(DeviceKeyType.Private, _currentUser.User.Id),
            ToException,
            ct: ct).ConfigureAwait(false);
    }

    /// <summary>
    /// Arms are tested top to bottom, so a cancelled PipeOperationException gets the cancellation
    /// message before the general PipeOperationException arm; a null LastException matches no type
    /// pattern and falls to the default arm.
    /// </summary>
    private static Exception ToException(PipeError error)
    {
        return error.LastException switch
        {
            PipeTimeoutException timeoutEx => new DedicatedServerRegistrationException(
                "Timed out waiting", timeoutEx),
            PipeOperationException opEx when opEx.IsCancelled => new DedicatedServerRegistrationException(
                "Pipe operation cancelled or timed out", opEx),
            PipeServerException serverEx => new DedicatedServerRegistrationException(
                "Pipe operation handler on the other side threw an exception.", serverEx),
            PipeOperationException opEx => new DedicatedServerRegistrationException(
                $"Pipe broken: {opEx.IsPipeBroken}.", opEx),
            PipeInvalidOperationException opEx => new DedicatedServerRegistrationException(
                "Pipe operation handler not available on this pipe environment.", opEx),
            PipeConnectRefusedException opEx => new DedicatedServerRegistrationException(
                $"Pipe not connected. Pipe '{error.PipeName}' was '{error.WasPipeAvailable}'.", opEx),
            _ => new DedicatedServerRegistrationException("Unknown pipe exception", error.LastException),
        };
    }
}
