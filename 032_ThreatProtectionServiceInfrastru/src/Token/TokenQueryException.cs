/*
 * Turns a failed pipe query for the access token into an exception that carries an
 * AppTokenQueryOutcome. TokenClient passes FromPipeError as its pipe error factory. It later
 * catches the result and returns its Outcome, with the exception as the failure. Create picks the
 * outcome from the type of the last pipe exception.
 */
using Melranex.Communication.Pipes;
using ThreatProtectionService.Core.Enums;

namespace ThreatProtectionService.Infrastructure.Token;

/// <summary>
/// A token query that failed at the pipe level. Carries the <see cref="AppTokenQueryOutcome"/> of the failure.
/// </summary>
public sealed class TokenQueryException : Exception
{
    public TokenQueryException(AppTokenQueryOutcome outcome, string message, Exception innerException)
        : base(message, innerException)
    {
        Outcome = outcome;
    }

    public AppTokenQueryOutcome Outcome { get; }

    /// <summary>
    /// FromPipeError only unpacks the PipeError. In Create the arms are tried top to bottom. A
    /// server exception is TimedOut only when WasCancelled holds and is otherwise Declined. A
    /// cancelled PipeOperationException becomes TimedOut before the general PipeFailed arm is
    /// reached. Connect failures give Unavailable, and the message names the pipe and its recorded
    /// availability.
    /// </summary>
    public static TokenQueryException FromPipeError(PipeError error) =>
        Create(error.LastException, error.PipeName, error.WasPipeAvailable);

    /// <summary>
    /// Maps the terminal pipe exception onto the query outcome.
    /// </summary>
    internal static TokenQueryException Create(PipeException lastException, PipePublicName? pipeName,
        PipeAvailability wasPipeAvailable) => lastException switch
    {
        PipeServerException server when WasCancelled(server) => new TokenQueryException(
            AppTokenQueryOutcome.TimedOut, "App ran out of time answering the access token query.", server),

        PipeServerException server => new TokenQueryException(
            AppTokenQueryOutcome.Declined, $"App declined to give an access token: {server.Message}", server),

        PipeTimeoutException timeout => new TokenQueryException(
            AppTokenQueryOutcome.TimedOut,
            "Timed out waiting for the app to answer the access token query.",
            timeout),

        PipeOperationException operation when operation.IsCancelled => new TokenQueryException(
            AppTokenQueryOutcome.TimedOut,
            "Access token query was cancelled on read-write to the app.",
            operation),

        PipeConnectException or PipeConnectRefusedException => new TokenQueryException(
            AppTokenQueryOutcome.Unavailable,
            $"Could not connect to the app for an access token. Pipe '{pipeName?.BaseName}' was '{wasPipeAvailable}'.",
            lastException),

        PipeInvalidOperationException invalid => new TokenQueryException(
            AppTokenQueryOutcome.NoHandler, $"Nothing serves the access token query.", invalid),

        PipeOperationException operation => new TokenQueryException(
            AppTokenQueryOutcome.PipeFailed,
            $"Access token query did not survive the pipe. Pipe broken: {operation.IsPipeBroken}.",
            operation),

        _ => new TokenQueryException(
            AppTokenQueryOutcome.PipeFailed, $"Access token query failed on the pipe: {lastException.Message}", lastException)
    };

    /// <summary>
    /// Yields false when the Data entry is missing or is not a string, so such server errors map to
    /// Declined. A value equal to the full name of OperationCanceledException or
    /// TaskCanceledException makes it true.
    /// </summary>
    private static bool WasCancelled(PipeServerException server) =>
        // The original exception type name is under this Data key.
        server.Data["OriginalExceptionType"] is string name
        && (name == typeof(OperationCanceledException).FullName || name == typeof(TaskCanceledException).FullName);
}
