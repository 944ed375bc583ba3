/*
 * Adds no members to MeshnetException, so this case can be caught alone or through its base.
 */
using System;

namespace Liberation.Vpn.Telio.Meshnet.Exceptions
{
    public class MeshnetAlreadyDisabledException : MeshnetException
    {
        public MeshnetAlreadyDisabledException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
