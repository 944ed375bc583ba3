/*
 * An exception type that carries only a message, with no inner exception.
 */
using System;

namespace Melranex.Utils.Drivers.DcoDriver
{
    public class DcoDriverFailedToInstallException : Exception
    {
        public DcoDriverFailedToInstallException(string message) : base(message)
        {
        }
    }
}
