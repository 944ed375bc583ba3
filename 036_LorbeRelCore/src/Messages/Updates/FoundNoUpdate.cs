/*
 * Declares an empty record, marked obsolete, that can be raised as a UI event and carries no data.
 */
using LorbeRel.Core.Interfaces.Messaging;
using System;

namespace LorbeRel.Core.Messages.Updates;

[Obsolete]
public record FoundNoUpdate : IUiEvent;
