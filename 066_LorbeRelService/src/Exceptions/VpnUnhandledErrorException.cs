/*
 * An exception type that carries only a message, passed unchanged to System.Exception.
 */
using System;

namespace LorbeRel.Service.Exceptions
{
    public class VpnUnhandledErrorException : Exception
    {
        public VpnUnhandledErrorException(string message)
            : base(message)
        {
        }
    }
}
