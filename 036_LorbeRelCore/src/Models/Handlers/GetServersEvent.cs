/*
 * Declares an Event subclass with no members, so only its type carries meaning.
 */
using LorbeRel.Core.Models.Notifications;

namespace LorbeRel.Core.Models.Handlers
{
    public class GetServersEvent : Event { }
}
