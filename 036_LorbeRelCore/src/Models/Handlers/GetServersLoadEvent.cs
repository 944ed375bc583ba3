/*
 * Declares another memberless Event subclass that handlers can tell apart only by its type.
 */
using LorbeRel.Core.Models.Notifications;

namespace LorbeRel.Core.Models.Handlers
{
    public class GetServersLoadEvent : Event { }
}
