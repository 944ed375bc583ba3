/*
 * Base exception for meshnet failures; MeshnetManager catches it and turns it into error results
 * or log entries.
 */
using System;

namespace Liberation.Vpn.ValsaLia.WinTun.Meshnet.Exceptions
{
    public class MeshnetException : Exception
    {
        public MeshnetException(string message, Exception innerException = null) : base(message, innerException)
        {
        }
    }
}
