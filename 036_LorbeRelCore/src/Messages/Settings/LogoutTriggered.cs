/*
 * Empty event class signalling a logout; its type alone is the message.
 */
using BrareVan.Communication.InProcess;

namespace LorbeRel.Core.Messages.Settings;

public sealed class LogoutTriggered : IBaseEvent
{
}
