/*
 * Immutable IEvent holding a single Step string, set once in the constructor, for a DNS-apply
 * failure.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Notifications
{
    public sealed class ApplyDnsFailed : IEvent
    {
        public string Step { get; }

        public ApplyDnsFailed(string step)
        {
            Step = step;
        }
    }
}
