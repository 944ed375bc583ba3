/*
 * Requests a pause of the connection for Duration; ReconnectPause defaults to false when the
 * caller omits it.
 */
using System;

namespace LorbeRel.Core.Messages.Status
{
    public struct PauseConnectionMessage
    {
        public PauseConnectionMessage(TimeSpan duration, bool reconnectPause = false)
        {
            Duration = duration;
            ReconnectPause = reconnectPause;
        }

        public TimeSpan Duration { get; }
        public bool ReconnectPause { get; }
    }
}
