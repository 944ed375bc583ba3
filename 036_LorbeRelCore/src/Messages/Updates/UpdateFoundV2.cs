/*
 * A record event with no members, so all instances compare equal.
 */
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Messages.Updates;

namespace LorbeRel.Core.Messages.Updates;

public record UpdateFoundV2 : IUiEvent;
