/*
 * Exposes the pipe name's own availability check through an injectable interface.
 */
using Melranex.Communication.Pipes;

namespace ThreatProtectionService.Infrastructure.Pipes;

public sealed class PipeAvailabilityChecker : IPipeAvailabilityChecker
{
    public bool IsAvailable(PipePublicName name) => name.IsAvailable();
}
