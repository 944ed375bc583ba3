using System;

namespace Melranex.Communication.Pipes
{
    /// <summary>
    /// Base of the pipe call failures. The kinds are siblings, so callers can match them in any
    /// order.
    /// </summary>
    public abstract class PipeException : Exception
    {
        protected PipeException(string message, Exception innerException = null) : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// The handler on the other side threw; Data["OriginalExceptionType"] holds its type name.
    /// </summary>
    public sealed class PipeServerException : PipeException
    {
        public PipeServerException(string message, string originalExceptionType) : base(message)
        {
            Data["OriginalExceptionType"] = originalExceptionType;
        }
    }

    /// <summary>No answer came in time.</summary>
    public sealed class PipeTimeoutException : PipeException
    {
        public PipeTimeoutException(string message, Exception innerException = null) : base(message, innerException)
        {
        }
    }

    /// <summary>Reading or writing the pipe failed.</summary>
    public sealed class PipeOperationException : PipeException
    {
        public bool IsCancelled { get; }
        public bool IsPipeBroken { get; }

        public PipeOperationException(string message, bool isCancelled, bool isPipeBroken, Exception innerException = null)
            : base(message, innerException)
        {
            IsCancelled = isCancelled;
            IsPipeBroken = isPipeBroken;
        }
    }

    /// <summary>The pipe could not be connected.</summary>
    public sealed class PipeConnectException : PipeException
    {
        public PipeConnectException(string message, Exception innerException = null) : base(message, innerException)
        {
        }
    }

    /// <summary>The server refused the connection.</summary>
    public sealed class PipeConnectRefusedException : PipeException
    {
        public PipeConnectRefusedException(string message, Exception innerException = null) : base(message, innerException)
        {
        }
    }

    /// <summary>Nothing on the other side handles the request.</summary>
    public sealed class PipeInvalidOperationException : PipeException
    {
        public PipeInvalidOperationException(string message, Exception innerException = null) : base(message, innerException)
        {
        }
    }

    /// <summary>The answer could not be read as the expected result.</summary>
    public sealed class PipeResponseException : PipeException
    {
        public PipeResponseException(string message, Exception innerException = null) : base(message, innerException)
        {
        }
    }
}
