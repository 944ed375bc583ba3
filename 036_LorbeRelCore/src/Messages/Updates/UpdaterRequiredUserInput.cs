/*
 * Event record pairing an action name with an arbitrary message object, compared member by member.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.Updates;

public record UpdaterRequiredUserInput(string ActionName, object ActionMessage) : IBaseEvent;
