/*
 * Signals that fetching app logs over the pipe failed. Its factory turns a PipeError into a
 * message chosen by the type of the error's last exception and keeps that exception as the inner
 * one.
 */
using Melranex.Communication.Pipes;

namespace ThreatProtectionService.Infrastructure.CrashReporting;

public class AppLogsQueryException : Exception
{
    public AppLogsQueryException(string message, Exception innerException)
        : base(message, innerException)
    {
    }

    /// <summary>
    /// Arms are matched top to bottom, so the cancelled PipeOperationException arm must stay above
    /// the general PipeOperationException arm, which would otherwise catch it and report it as a
    /// broken-pipe case. Any other type, and a null LastException, falls to the default arm.
    /// </summary>
    public static AppLogsQueryException FromPipeError(PipeError error) =>
        error.LastException switch
        {
            PipeTimeoutException ex => new AppLogsQueryException(
                "Timed out waiting for the app logs response.",
                ex),

            PipeOperationException { IsCancelled: true } ex => new AppLogsQueryException(
                "App logs pipe operation cancelled.",
                ex),

            PipeServerException ex => new AppLogsQueryException(
                "App logs pipe server exception.",
                ex),

            PipeOperationException ex => new AppLogsQueryException(
                $"App logs pipe no work. Pipe broken: {ex.IsPipeBroken}.",
                ex),

            PipeInvalidOperationException ex => new AppLogsQueryException(
                "App logs pipe operation handler not available.",
                ex),

            PipeConnectRefusedException ex => new AppLogsQueryException(
                $"App logs pipe not connected. Pipe '{error.PipeName}' was '{error.WasPipeAvailable}'.",
                ex),

            PipeResponseException ex => new AppLogsQueryException(
                "App logs pipe response invalid.",
                ex),

            _ => new AppLogsQueryException(
                "Unrecognized pipe error in 'AppLogsQueryException.FromPipeError'.",
                error.LastException)
        };
}
