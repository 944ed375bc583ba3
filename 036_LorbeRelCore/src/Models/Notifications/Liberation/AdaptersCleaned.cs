/*
 * IEvent carrying one string value about adapters that were cleaned.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Notifications.Liberation
{
    public sealed class AdaptersCleaned : IEvent
    {
        public string Value { get; }

        public AdaptersCleaned(string value) => Value = value;
    }
}
