/*
 * Exception type that carries an optional message and inner exception, and can be rebuilt from
 * serialized data.
 */
using System;
using System.Runtime.Serialization;

namespace Liberation.ServiceProcess
{
    [global::System.Serializable]
    public class ServiceHostRunnerException : Exception
    {
        public ServiceHostRunnerException() { }

        public ServiceHostRunnerException(String message) : base(message)
        {
        }

        public ServiceHostRunnerException(String message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// Serialization constructor: base Exception restores the message and inner exception from
        /// the SerializationInfo, which the Serializable attribute relies on.
        /// </summary>
        protected ServiceHostRunnerException(
        SerializationInfo info,
        StreamingContext context) : base(info, context)
        {
        }
    }
}
