/*
 * Sealed IEvent holding only the Step string passed to its constructor.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Notifications
{
    public sealed class TelioStartFailed : IEvent
    {
        public string Step { get; }

        public TelioStartFailed(string step)
        {
            Step = step;
        }
    }
}
