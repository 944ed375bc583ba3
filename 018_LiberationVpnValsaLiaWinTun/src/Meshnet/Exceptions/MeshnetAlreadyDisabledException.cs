/*
 * Marks a disable request made while meshnet is already off; MeshnetManager.Disable treats it as
 * success.
 */
using System;

namespace Liberation.Vpn.ValsaLia.WinTun.Meshnet.Exceptions
{
    public class MeshnetAlreadyDisabledException : MeshnetException
    {
        public MeshnetAlreadyDisabledException(string message, Exception innerException = null) : base(message, innerException)
        {
        }
    }
}
