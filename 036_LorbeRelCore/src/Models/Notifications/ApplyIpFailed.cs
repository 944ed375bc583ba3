/*
 * Immutable IEvent carrying only the Step string given to its constructor.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Notifications
{
    public sealed class ApplyIpFailed : IEvent
    {
        public string Step { get; }

        public ApplyIpFailed(string step)
        {
            Step = step;
        }
    }
}
