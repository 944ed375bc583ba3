/*
 * Empty event implementing IEvent; receiving it is the whole message.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.Updates;

public sealed class AppRestartClicked : IEvent
{
}
