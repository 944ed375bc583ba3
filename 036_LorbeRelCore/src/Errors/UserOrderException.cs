/*
 * Wraps an order failure with its cause under a fixed known-exception kind. Its only constructor
 * takes both a message and an inner exception.
 */
using LorbeRel.Core.Interfaces.Errors;
using System;

namespace LorbeRel.Core.Errors
{
    public class UserOrderException : Exception, IKnownException
    {
        public UserOrderException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public KnownExceptions Type => KnownExceptions.UserOrdersException;
    }
}
