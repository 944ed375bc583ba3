/*
 * Wraps a payment failure with its cause. Type always reports the same known-exception kind, so
 * handlers can match on it without checking the class.
 */
using LorbeRel.Core.Interfaces.Errors;
using System;

namespace LorbeRel.Core.Errors
{
    public class UserPaymentsException : Exception, IKnownException
    {
        public UserPaymentsException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public KnownExceptions Type => KnownExceptions.UserPaymentsException;
    }
}
