/*
 * Declares an empty record used as a UI event with no payload.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.Updates;

public record UpdateDownloadedV2 : IUiEvent;
