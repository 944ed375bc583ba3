/*
 * Turns a failed pipe exchange into a single exception type so callers only need to handle
 * FileProtectionException. FromPipeError inspects the concrete type of the pipe error's last
 * exception and picks a message for each known failure kind. It keeps that exception as the inner
 * cause, so the original details stay available to whoever logs or rethrows the result.
 */
using Melranex.Communication.Pipes;

namespace ThreatProtectionService.Infrastructure;

public class FileProtectionException : Exception
{
    public FileProtectionException()
    {
    }

    public FileProtectionException(string message)
        : base(message)
    {
    }

    /// <summary>
    /// A call with only a message binds to the one-argument constructor above, because C# prefers
    /// the overload without optional parameters; this one is chosen only when a second argument is
    /// passed.
    /// </summary>
    public FileProtectionException(string message, Exception? innerException = null)
        : base(message, innerException)
    {
    }

    public static FileProtectionException FromPipeError(PipeError error)
    {
        switch (error.LastException)
        {
            case PipeTimeoutException timeoutException:
                return new FileProtectionException(
                    $"Timed out waiting for file Protection response.",
                    timeoutException);
            // Must stay above the plain PipeOperationException case, because switch cases are
            // tried in order. A cancelled operation gets its own message here, and every other
            // operation failure falls to the next case.
            case PipeOperationException { IsCancelled: true } cancelled:
                return new FileProtectionException("File Protection pipe operation cancelled.", cancelled);
            case PipeOperationException operationException:
                return new FileProtectionException(
                    $"File Protection pipe no work. Pipe broken: {operationException.IsPipeBroken}.",
                    operationException);
            case PipeServerException serverException:
                return new FileProtectionException("File Protection pipe server exception.", serverException);
            case PipeInvalidOperationException invalidOperationException:
                return new FileProtectionException(
                    "File Protection pipe operation handler not available.",
                    invalidOperationException);
            case PipeConnectRefusedException connectException:
                return new FileProtectionException(
                    $"File Protection pipe not connected. Pipe '{error.PipeName}' was '{error.WasPipeAvailable}'.",
                    connectException);
            case PipeResponseException responseException:
                return new FileProtectionException("File Protection pipe response invalid.", responseException);
            // Exception types that no case lists still produce a FileProtectionException, with the
            // original last exception attached as the cause.
            default:
                return new FileProtectionException(
                    "Unrecognized pipe error in 'FileProtectionException.FromPipeError'.",
                    error.LastException);
        }
    }
}
