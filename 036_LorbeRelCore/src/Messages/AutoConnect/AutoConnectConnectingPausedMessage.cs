/*
 * An immutable message carrying a single ReconnectDuration set in its constructor; the default
 * struct value holds TimeSpan.Zero.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace LorbeRel.Core.Messages.AutoConnect
{
    [SuppressMessage("Usage", "CA2225:Operator overloads have named alternates")]
    public struct AutoConnectConnectingPausedMessage
    {
        public TimeSpan ReconnectDuration { get; }

        public AutoConnectConnectingPausedMessage(TimeSpan reconnectDuration)
        {
            ReconnectDuration = reconnectDuration;
        }
    }
}
