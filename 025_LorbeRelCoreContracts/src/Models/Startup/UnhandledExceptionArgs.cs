/*
 * Immutable bundle of an exception, whether to report it as handled, and a source string, consumed
 * by IUnhandledExceptionHandler.Handle.
 */
namespace LorbeRel.Core.Contracts.Models.Startup;

public class UnhandledExceptionArgs
{
    public UnhandledExceptionArgs(Exception exception, bool reportAsHandled, string source)
    {
        Exception = exception;
        ReportAsHandled = reportAsHandled;
        Source = source;
    }

    public Exception Exception { get; }

    public bool ReportAsHandled { get; }

    public string Source { get; }
}
