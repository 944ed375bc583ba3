/*
 * Empty event whose type alone signals that an update check found nothing.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Updates
{
    public sealed class NoUpdatesFound : IEvent
    {
    }
}
