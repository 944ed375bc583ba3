using System;

namespace LorbeRel.Infrastructure.DedicatedServers;

/// <summary>
/// Represents the exception that is thrown when specific dedicated server connect related info is cannot be provided.
/// </summary>
public class DedicatedServerConnectRelatedInfoException : Exception
{
    /// <summary>
    /// Initializes a new instance of the <see cref="DedicatedServerConnectRelatedInfoException"/> class.
    /// </summary>
    public DedicatedServerConnectRelatedInfoException()
        : base()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DedicatedServerConnectRelatedInfoException"/> class with a specified error message.
    /// </summary>
    /// <param name="message">The message that describes the error.</param>
    public DedicatedServerConnectRelatedInfoException(string message)
        : base(message)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DedicatedServerConnectRelatedInfoException"/> class with a specified error message
    /// and a reference to the inner exception that is the cause of this exception.
    /// </summary>
    /// <param name="message">The error message that explains the reason for the exception.</param>
    /// <param name="innerException">The exception that is the cause of the last exception. If the <paramref name="innerException"/> parameter is not <see langword="null"/>, the current exception is raised in a catch block that handles the inner exception.</param>
    public DedicatedServerConnectRelatedInfoException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
