/*
 * Async contract returning a device UUID or null, with optional cancellation.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.DedicatedServers;

public interface IDedicatedServerDeviceRegistrar
{
    Task<Guid?> GetDeviceUuid(CancellationToken cancellationToken = default);
}
