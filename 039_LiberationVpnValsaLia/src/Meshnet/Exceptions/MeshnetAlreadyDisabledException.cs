/*
 * A MeshnetException subtype, so handlers that catch MeshnetException also catch this one.
 */
using System;

namespace Liberation.Vpn.ValsaLia.Meshnet.Exceptions
{
    public class MeshnetAlreadyDisabledException : MeshnetException
    {
        /// <summary>
        /// Message and inner exception pass unchanged to the base.
        /// </summary>
        public MeshnetAlreadyDisabledException(string message, Exception innerException) : base(
            message,
            innerException)
        {
        }
    }
}
