/*
 * Empty UI event with no data; its type is the entire message.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.Updates;

public sealed class SystemRestartClicked : IUiEvent
{
}
