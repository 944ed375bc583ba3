/*
 * Exception tagged through IKnownException so handlers can branch on its Type rather than on its
 * class.
 */
using LorbeRel.Core.Interfaces.Errors;
using System;

namespace LorbeRel.Core.Errors
{
    public class ProxyHardResetException : Exception, IKnownException
    {
        public ProxyHardResetException()
        {
        }

        public ProxyHardResetException(string message)
            : base(message)
        {
        }

        public ProxyHardResetException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Fixed for every instance, whichever constructor built it.
        /// </summary>
        public KnownExceptions Type => KnownExceptions.ProxyHardResetException;
    }
}
