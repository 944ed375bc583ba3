/*
 * Common base exception; its only constructor forwards a message and an inner exception to
 * Exception.
 */
using System;

namespace Liberation.Vpn.ValsaLia.Meshnet.Exceptions
{
    public class MeshnetException : Exception
    {
        public MeshnetException(string message, Exception innerException) : base(message,
            innerException)
        {
        }
    }
}
