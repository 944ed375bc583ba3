using System;

namespace LorbeRel.Core.Errors
{
    /// <summary>
    /// The client's service failed (for example it could not be started).
    /// </summary>
    public class ServiceFailureException : Exception
    {
        public ServiceFailureException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
