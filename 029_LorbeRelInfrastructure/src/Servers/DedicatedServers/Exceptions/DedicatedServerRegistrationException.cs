/*
 * Defines the exception for dedicated server registration failures, with the three usual
 * constructors: none, a message, or a message plus the inner exception.
 */
using System;

namespace LorbeRel.Infrastructure.Servers.DedicatedServers.Exceptions;

public sealed class DedicatedServerRegistrationException : Exception
{
    public DedicatedServerRegistrationException()
    {
    }

    public DedicatedServerRegistrationException(string message)
        : base(message)
    {
    }

    public DedicatedServerRegistrationException(string message, Exception exception)
        : base(message, exception)
    {
    }
}
