/*
 * Exposes the current location and a readiness flag, plus an async wait for readiness bounded by a
 * timeout and a cancellation token.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.IP
{
    public interface ILocationProvider
    {
        Location CurrentLocation { get; }

        bool IsLocationReady { get; }

        Task WaitForLocationReady(TimeSpan timeout, CancellationToken ct);
    }
}
