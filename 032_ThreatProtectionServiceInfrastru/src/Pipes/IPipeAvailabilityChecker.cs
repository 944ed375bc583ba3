/*
 * Reports whether a pipe with the given public name is available.
 */
using Melranex.Communication.Pipes;

namespace ThreatProtectionService.Infrastructure.Pipes
{
    public interface IPipeAvailabilityChecker
    {
        bool IsAvailable(PipePublicName name);
    }
}
