using System;
using System.Net.Http;

namespace LorbeRel.Infrastructure.Resiliency
{
    /// <summary>
    /// Represents an exception thrown when trying to make a request to a blocked endpoint.
    /// </summary>
    public class BlockedEndpointException : HttpRequestException
    {
        /// <summary>
        /// Creates an instance of <see cref="BlockedEndpointException"/>.
        /// </summary>
        public BlockedEndpointException()
        {
        }

        /// <summary>
        /// Creates an instance of <see cref="BlockedEndpointException"/> with a custom message.
        /// </summary>
        /// <param name="message">A custom message for the exception.</param>
        public BlockedEndpointException(string message) : base(message)
        {
        }

        /// <summary>
        /// Creates an instance of <see cref="BlockedEndpointException"/> with a custom message and an inner exception.
        /// </summary>
        /// <param name="message">A custom message for the exception.</param>
        /// <param name="innerException">Inner exception of the exception.</param>
        public BlockedEndpointException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
