/*
 * An immutable holder for an unhandled exception: the exception itself, whether it is to be
 * reported as handled, and a source string, all set once in the constructor.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace LorbeRel.Core.Interfaces.Startup
{
    [SuppressMessage("Microsoft.Design", "CA1032:Implement standard exception constructors", Justification = "Arguments.")]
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
}
