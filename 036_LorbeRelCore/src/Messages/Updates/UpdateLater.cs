/*
 * Marked obsolete, so any use produces a warning; carries the notification source.
 */
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.Updates.Models;

namespace LorbeRel.Core.Messages.Updates;

[Obsolete]
public record UpdateLater(UpdateNotificationSource Source) : IUiEvent;
