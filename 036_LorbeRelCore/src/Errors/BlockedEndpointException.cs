/*
 * An HttpRequestException subtype that reports BlockedEndpoint through IKnownException, so
 * KnownExceptionsMapper returns that kind from its IKnownException arm.
 */
using System;
using System.Net.Http;
using LorbeRel.Core.Interfaces.Errors;

namespace LorbeRel.Core.Errors
{
    public class BlockedEndpointException : HttpRequestException, IKnownException
    {
        public BlockedEndpointException() { }

        public BlockedEndpointException(string message) : base(message) { }

        public BlockedEndpointException(string message, Exception innerException) : base(message, innerException) { }

        public KnownExceptions Type => KnownExceptions.BlockedEndpoint;
    }
}
