/*
 * Signals lost connectivity. It derives straight from Exception, so no earlier mapper arm matches
 * it and it maps to NoInternet through IKnownException.
 */
using System;
using LorbeRel.Core.Interfaces.Errors;

namespace LorbeRel.Core.Errors
{
    public class NoInternetException : Exception, IKnownException
    {
        public NoInternetException(string message) : base(message) { }
        public NoInternetException(string message, Exception innerException) : base(message, innerException) { }

        public KnownExceptions Type => KnownExceptions.NoInternet;
    }
}
