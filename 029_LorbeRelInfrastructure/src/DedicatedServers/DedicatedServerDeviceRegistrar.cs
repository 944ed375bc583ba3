/*
 * Resolves, caches and persists a per-device UUID for dedicated-server access. It looks in memory
 * first, then in a store reached over a pipe query, and only then registers the device over HTTP
 * using its public key and hardware fingerprint. User changes, a service-lifetime state change and
 * a feature flag turning on each trigger a resolve. Logging out clears both the cached and
 * persisted copies. A single async lock serialises resolving and clearing, and pipe failures are
 * mapped to one exception type so callers can catch them in one place.
 */
#nullable enable
namespace LorbeRel.Infrastructure.DedicatedServers;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using LorbeRel.Core.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Melranex.Communication.Pipes;
using Melranex.Communication.Pipes.PubSub;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;
using BrareVan.LorbeRel.Infrastructure.States;
using BrareVan.LorbeRel.Infrastructure.States.Extensions;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Interfaces.DedicatedServer;
using LorbeRel.Core.Models.Notifications.Login;
using LorbeRel.Infrastructure.DeviceKeys.Remote;
using LorbeRel.Infrastructure.Servers.Api.DedicatedServers;
using LorbeRel.Infrastructure.Servers.Api.DedicatedServers.Responses;
using LorbeRel.Infrastructure.Servers.DedicatedServers.Exceptions;
using LorbeRel.Service.Contracts.Models.Settings;
using LorbeRel.Service.Contracts.States;
using LorbeRel.Core.Concurrency;
using LorbeRel.Core.Interfaces.Startup;
using IBeforeStartup = LorbeRel.Core.Contracts.Interfaces.Startup.IBeforeStartup;

/// <summary>
/// OnBeforeStartup must run before the feature-flag and state-registry callbacks can fire, and
/// Dispose removes both of those subscriptions again.
/// </summary>
public sealed class DedicatedServerDeviceRegistrar(
    IUserDedicatedServerFacade availability,
    IDeviceIdentityProvider deviceIdentityProvider,
    IDedicatedServerRegistrationClient dedicatedServerRegistrationClient,
    ICommandSource commandSource,
    IQuery query,
    ICurrentUser currentUser,
    IOptionsMonitor<ConnectionFeatureConfig> featureConfig,
    IStateRegistry stateRegistry,
    ILogger<DedicatedServerDeviceRegistrar> log)
    : IDedicatedServerDeviceRegistrar, IOnUserChange, IOnUserStatusChange, IEventHandler<UserUnauthenthicated>, IBeforeStartup, IDisposable
{
    /// <summary>
    /// GetDeviceUuid and Handle both take this lock, so a logout cannot clear the cache or the
    /// store while a resolve is partway through.
    /// </summary>
    private readonly AsyncLock _asyncLock = new();

    /// <summary>
    /// Holds the flag value last seen, so OnFcChange can act only when the value actually changes
    /// rather than on every configuration reload.
    /// </summary>
    private bool _lastKnownAreDedicatedServersEnabledFc;
    /// <summary>
    /// Holds a single UUID with no user id attached; null means it has not been resolved yet, and
    /// Handle is what resets it.
    /// </summary>
    private Guid? _deviceUuid;
    private IDisposable? _fcChangeListener;

    public async Task OnUserChanged(User user, CancellationToken ct)
    {
        // The result is discarded, so the only effect is filling the cache and, if needed,
        // registering and persisting.
        await GetDeviceUuid(ct).ConfigureAwait(false);
    }

    public async Task OnUserStatusChanged(User user, CancellationToken ct)
    {
        await GetDeviceUuid(ct).ConfigureAwait(false);
    }

    /// <summary>
    /// Handles <c>UserUnauthenthicated</c>: wipes the in-memory cache and the persisted copy so the next
    /// session does not inherit a previous user's UUID.
    /// </summary>
    public async Task Handle(UserUnauthenthicated message, CancellationToken cancellationToken)
    {
        using var _ = await _asyncLock.LockAsync(cancellationToken).ConfigureAwait(false);
        _deviceUuid = null;
        await TryDeletePersisted(cancellationToken).ConfigureAwait(false);
    }

    public Task OnBeforeStartup()
    {
        // The flag is seeded before the listener is attached, so the first OnChange compares
        // against the startup value.
        _lastKnownAreDedicatedServersEnabledFc = featureConfig.CurrentValue.AreDedicatedServersEnabled;
        _fcChangeListener = featureConfig.OnChange(OnFcChange);
        stateRegistry.Subscribe("vpn.service.lifetime", OnServiceLifetimeChanged);
        return Task.CompletedTask;
    }

    public void Dispose()
    {
        _fcChangeListener?.Dispose();
        stateRegistry.Unsubscribe("vpn.service.lifetime", OnServiceLifetimeChanged);
    }

    public async Task<Guid?> GetDeviceUuid(CancellationToken cancellationToken = default)
    {
        // The login check runs before the lock is taken, so a logged-out caller gets null without
        // waiting.
        if (!currentUser.IsLoggedIn())
        {
            return null;
        }

        using var _ = await _asyncLock.LockAsync(cancellationToken).ConfigureAwait(false);
        // The user is read again under the lock, after any logout queued ahead of this call has
        // already run.
        var userId = currentUser.User!.Id;

        try
        {
            var deviceUuid = await ResolveCachedOrPersisted(userId, cancellationToken).ConfigureAwait(false);
            if (deviceUuid is not null)
            {
                return deviceUuid;
            }

            return await RegisterAndPersist(userId, cancellationToken).ConfigureAwait(false);
        }
        catch (DedicatedServerRegistrationException e)
        {
            log.LogError(e, "Failed to resolve device uuid; will retry on next user status change");
            return null;
        }
    }

    /// <summary>
    /// A persisted value is copied into the cache only when it is non-null, so a miss leaves the
    /// cache empty for RegisterAndPersist to fill.
    /// </summary>
    private async Task<Guid?> ResolveCachedOrPersisted(int userId, CancellationToken ct)
    {
        if (_deviceUuid is not null)
        {
            return _deviceUuid;
        }

        var persisted = await ReadPersisted(userId, ct).ConfigureAwait(false);
        if (persisted is not null)
        {
            _deviceUuid = persisted;
        }

        return persisted;
    }

    private async Task<Guid?> RegisterAndPersist(int userId, CancellationToken ct)
    {
        // If saving fails, the failure is only logged; the UUID is still cached and returned, so
        // the next resolve uses the cache and does not retry the save.
        var deviceUuid = await RegisterDevice(ct).ConfigureAwait(false);
        if (deviceUuid is not null)
        {
            _deviceUuid = deviceUuid.Value;
            await TrySavePersisted(deviceUuid.Value, userId, ct).ConfigureAwait(false);
        }

        return deviceUuid;
    }

    private async Task<Guid?> RegisterDevice(CancellationToken ct)
    {
        // Returns null with no HTTP call when the subscription is unavailable or the flag is off;
        // GetDeviceUuid then returns null as well.
        if (!availability.IsDedicatedServerSubscriptionAvailable() || !featureConfig.CurrentValue.AreDedicatedServersEnabled)
        {
            return null;
        }

        log.LogInformation("Registering device");
        var publicKey = await deviceIdentityProvider.GetPublicKey(ct).ConfigureAwait(false);
        if (string.IsNullOrEmpty(publicKey))
        {
            log.LogErrorReport(new DedicatedServerRegistrationException("Failed to retrieve public key after generation"), "Failed to retrieve public key after generation");
            return null;
        }

        var hardwareFingerprint = await deviceIdentityProvider.GetHardwareFingerprint(ct).ConfigureAwait(false);

        var registerResult = await dedicatedServerRegistrationClient.RegisterDevice(publicKey, hardwareFingerprint, ct).ConfigureAwait(false);
        // Anything other than 201 or 409 counts as a failure, such as a 200 OK, and so does a 201
        // or 409 that carries no data.
        if (registerResult.StatusCode is not HttpStatusCode.Created and not HttpStatusCode.Conflict || registerResult.Data is null)
        {
            log.LogErrorReport(new DedicatedServerRegistrationException($"Failed to register device. Registration endpoint returned: {registerResult.StatusCode} with message: {registerResult.ErrorResponse?.Message}"), "Failed to register device.");
            return null;
        }

        // 201 means a new device record was created; 409 means one already exists, and its stored
        // public key is checked below.
        if (registerResult.StatusCode == HttpStatusCode.Created)
        {
            log.LogInformation("Device registered successfully");
            return registerResult.Data.DeviceUuid;
        }

        var registerData = registerResult.Data;
        // The comparison is ordinal, so keys that differ only in letter case still go through
        // UpdateDevice.
        if (publicKey.Equals(registerData.PublicKey, StringComparison.Ordinal))
        {
            log.LogInformation("Device already up to date");
            return registerData.DeviceUuid;
        }

        // The existing UUID is returned whether or not the update succeeds. For example, with a
        // stored key "A" and a local key "B", a failed update is logged and the 409 UUID is still
        // returned.
        var updateResult = await UpdateDevice(registerData.DeviceUuid, publicKey, ct).ConfigureAwait(false);
        if (updateResult is null)
        {
            log.LogErrorReport(new DedicatedServerRegistrationException("Update endpoint returned null data"), "Failed to update device");
            return registerData.DeviceUuid;
        }

        log.LogInformation("Device updated successfully");
        return registerData.DeviceUuid;
    }

    private async Task<RegisterDeviceResponse?> UpdateDevice(Guid deviceId, string publicKey, CancellationToken ct)
    {
        log.LogInformation("Updating device");
        var response = await dedicatedServerRegistrationClient.UpdateDevice(deviceId, publicKey, ct).ConfigureAwait(false);
        // Only 200 OK counts as success; even then, Data may be null and the caller treats that as
        // a failure.
        if (response.StatusCode != HttpStatusCode.OK)
        {
            log.LogErrorReport(new DedicatedServerRegistrationException($"Failed to update device. Update endpoint returned: {response.StatusCode} with message: {response.ErrorResponse?.Message}"), "Failed to update device.");

            return null;
        }

        return response.Data;
    }

    private async Task<Guid?> ReadPersisted(int userId, CancellationToken ct)
    {
        var uuid = await query.Query<GetDeviceUuid, Guid>(
            new GetDeviceUuid(userId),
            ToException,
            ct).ConfigureAwait(false);
        // A result of Guid.Empty is read as "nothing stored", so an empty GUID is never cached or
        // returned.
        return uuid == Guid.Empty ? null : uuid;
    }

    private async Task TrySavePersisted(Guid deviceUuid, int userId, CancellationToken ct)
    {
        try
        {
            await commandSource.Command(new SaveDeviceUuid(deviceUuid, userId), ToException, ct).ConfigureAwait(false);
        }
        catch (DedicatedServerRegistrationException e)
        {
            log.LogError(e, "Failed to persist device uuid");
        }
    }

    private async Task TryDeletePersisted(CancellationToken ct)
    {
        try
        {
            // No user id is passed, unlike SaveDeviceUuid, so what gets deleted is decided by the
            // handler on the other side of the pipe.
            await commandSource.Command(default(DeleteDeviceUuid), ToException, ct).ConfigureAwait(false);
        }
        catch (DedicatedServerRegistrationException e)
        {
            log.LogError(e, "Failed to delete persisted device uuid");
        }
    }

    /// <summary>
    /// The switch arms are tested top to bottom, so the cancelled PipeOperationException arm must
    /// come before the general PipeOperationException arm to be reached.
    /// </summary>
    private static Exception ToException(PipeError error)
        => error.LastException switch
        {
            PipeTimeoutException e => new DedicatedServerRegistrationException("Timed out waiting", e),
            PipeOperationException { IsCancelled: true } e =>
                new DedicatedServerRegistrationException("Pipe operation cancelled or timed out", e),
            PipeServerException e => new DedicatedServerRegistrationException(
                "Pipe operation handler on the other side threw an exception.", e),
            PipeOperationException e => new DedicatedServerRegistrationException(
                $"Pipe broken: {e.IsPipeBroken}.", e),
            PipeInvalidOperationException e => new DedicatedServerRegistrationException(
                "Pipe operation handler not available on this pipe environment.", e),
            PipeConnectRefusedException e => new DedicatedServerRegistrationException(
                $"Pipe not connected. Pipe '{error.PipeName}' was '{error.WasPipeAvailable}'.", e),
            _ => new DedicatedServerRegistrationException("Unknown pipe exception", error.LastException)
        };

    /// <summary>
    /// When the service lifetime transitions to <see cref="ServiceLifetime.Ready"/>, repopulate the
    /// in-memory UUID cache via <see cref="GetDeviceUuid"/>.
    /// Most invocations resolve the persisted UUID and skip the HTTP request.
    /// </summary>
    private async Task OnServiceLifetimeChanged(string lifetimeValue)
    {
        // The callback argument is ignored and the registry value is read again, with Starting
        // as the fallback when none is set.
        if (stateRegistry.GetEnumValue("vpn.service.lifetime", ServiceLifetime.Starting) == ServiceLifetime.AfterStartup)
        {
            // The default token means this resolve cannot be cancelled, and its result is
            // discarded after it refills the cache.
            await GetDeviceUuid().ConfigureAwait(false);
        }
    }

    private void OnFcChange(ConnectionFeatureConfig _)
    {
        // The callback argument is ignored and CurrentValue is read instead, the same source that
        // RegisterDevice checks.
        var current = featureConfig.CurrentValue.AreDedicatedServersEnabled;
        if (_lastKnownAreDedicatedServersEnabledFc == current)
        {
            return;
        }

        _lastKnownAreDedicatedServersEnabledFc = current;
        // Only a change from off to on triggers a resolve; a change from on to off just records
        // the new value and keeps any cached UUID.
        if (!current)
        {
            return;
        }

        // The callback is synchronous, so the resolve runs without being awaited, and SafeIgnore
        // is given the logger.
        GetDeviceUuid().SafeIgnore(log);
    }
}
