/*
 * Event arguments that carry the new token pair raised by the client's AuthenticationTokenRenewed
 * event.
 */
using System;

namespace LorbeRel.Core.Models.Authentication
{
    public sealed class AuthenticationTokenRenewedEventArgs : EventArgs
    {
        public AuthenticationTokenRenewedEventArgs(AuthenticationTokenPair tokenPair)
        {
            TokenPair = tokenPair;
        }

        public AuthenticationTokenPair TokenPair { get; }
    }
}
