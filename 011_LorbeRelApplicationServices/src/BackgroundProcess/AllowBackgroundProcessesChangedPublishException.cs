/*
 * Builds this exception from a pipe error, choosing a message by the kind of the error's last
 * exception and keeping that exception as the inner one. The background-process manager passes
 * FromPipeError to the event source when publishing a setting change.
 */
using Melranex.Communication.Pipes;

namespace LorbeRel.Application.Services.BackgroundProcess;

internal sealed class AllowBackgroundProcessesChangedPublishException : Exception
{
    private AllowBackgroundProcessesChangedPublishException(string message, Exception inner)
        : base(message, inner)
    {
    }

    public static AllowBackgroundProcessesChangedPublishException FromPipeError(PipeError error)
    {
        // Arms are tried top to bottom and the first match wins; a PipeOperationException is split
        // by IsCancelled. Anything unmatched gets the generic message, still wrapping
        // LastException.
        return error.LastException switch
        {
            PipeTimeoutException ex => new AllowBackgroundProcessesChangedPublishException("Timed out.", ex),
            PipeOperationException { IsCancelled: true } ex => new AllowBackgroundProcessesChangedPublishException("Pipe operation cancelled or timed out on read-write.", ex),
            PipeServerException ex => new AllowBackgroundProcessesChangedPublishException("Pipe operation handler on the other side threw an exception.", ex),
            PipeOperationException { IsCancelled: false } ex => new AllowBackgroundProcessesChangedPublishException($"Pipe does not work. Pipe broken: {ex.IsPipeBroken}.", ex),
            PipeInvalidOperationException ex => new AllowBackgroundProcessesChangedPublishException("Pipe operation handler not available.", ex),
            PipeConnectRefusedException ex => new AllowBackgroundProcessesChangedPublishException($"Pipe not connected. Pipe '{error.PipeName?.BaseName}' was '{error.WasPipeAvailable}'.", ex),
            _ => new AllowBackgroundProcessesChangedPublishException("Uncategorized 'PipeError'.", error.LastException),
        };
    }
}
