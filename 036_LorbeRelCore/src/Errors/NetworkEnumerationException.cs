/*
 * Sealed exception that wraps an underlying failure, kept as the inner exception, with a message.
 */
using System;

namespace LorbeRel.Core.Errors;

public sealed class NetworkEnumerationException : Exception
{
    public NetworkEnumerationException(string message, Exception innerException) : base(message, innerException)
    {
    }
}
