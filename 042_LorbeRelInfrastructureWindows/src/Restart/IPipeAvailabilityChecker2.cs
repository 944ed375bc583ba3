using Melranex.Communication.Pipes;

namespace LorbeRel.Infrastructure.Windows.Restart;

/// <summary>
/// Tells whether a named pipe server is listening.
/// </summary>
public interface IPipeAvailabilityChecker2
{
    bool IsAvailable(PipePublicName name);
}
