/*
 * Answers whether a named pipe is available by delegating to the name's own availability check.
 */
using Melranex.Communication.Pipes;

namespace LorbeRel.Infrastructure.Windows.Restart;

public class PipeAvailabilityChecker2 : IPipeAvailabilityChecker2
{
    public bool IsAvailable(PipePublicName name)
    {
        return name.IsAvailable();
    }
}
