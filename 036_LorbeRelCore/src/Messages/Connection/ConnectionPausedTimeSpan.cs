/*
 * A struct event implementing IBaseEvent that carries a settable TimeLeft, which is zero in the
 * default value.
 */
namespace LorbeRel.Core.Messages.Connection
{
    public struct ConnectionPausedTimeSpan : LorbeRel.Core.Interfaces.Messaging.IBaseEvent
    {
        public System.TimeSpan TimeLeft { get; set; }

        public ConnectionPausedTimeSpan(System.TimeSpan timeLeft)
        {
            TimeLeft = timeLeft;
        }
    }
}
