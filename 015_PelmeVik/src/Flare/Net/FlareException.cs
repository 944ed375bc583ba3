using System;

namespace Flare.Net
{
#pragma warning disable 1591

    /// <summary>
    /// The exception that is thrown when a flare errors.
    /// </summary>
    [Serializable]
    public sealed class FlareException : Exception
    {
        public FlareException()
        {
        }

        public FlareException(string message): base(message)
        {
        }

        public FlareException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
