/*
 * Empty, unsealed Event subclass whose type alone is its message.
 */
using LorbeRel.Core.Models.Notifications;

namespace LorbeRel.Core.Models.Handlers;

public class UpdateServersEvent : Event
{
}
