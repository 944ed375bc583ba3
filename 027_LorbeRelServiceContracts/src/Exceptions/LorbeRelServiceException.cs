/*
 * Service-specific exception whose four constructors pass straight to Exception; the protected one
 * supports SerializationInfo-based deserialization.
 */
using System;
using System.Runtime.Serialization;

namespace LorbeRel.Service.Contracts.Exceptions
{
    public class LorbeRelServiceException : Exception
    {
        public LorbeRelServiceException()
        {
        }

        public LorbeRelServiceException(string message)
            : base(message)
        {
        }

        public LorbeRelServiceException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected LorbeRelServiceException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
