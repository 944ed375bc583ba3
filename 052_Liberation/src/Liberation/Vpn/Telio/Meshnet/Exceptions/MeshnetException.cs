/*
 * Shared base for meshnet errors; it only passes the message and inner exception on to Exception.
 */
using System;

namespace Liberation.Vpn.Telio.Meshnet.Exceptions
{
    public class MeshnetException : Exception
    {
        public MeshnetException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
