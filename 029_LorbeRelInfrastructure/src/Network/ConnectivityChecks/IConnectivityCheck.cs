/*
 * Contract for a cancellable connectivity check whose AffectsVerdict flag says whether its result
 * counts.
 */
using System.Threading.Tasks;
using System.Threading;

namespace LorbeRel.Infrastructure.Network.ConnectivityChecks;

public interface IConnectivityCheck
{
    bool AffectsVerdict { get; }

    Task<ConnectivityCheckResult> Run(CancellationToken ct);
}
