/*
 * Payload-free record event; with no members, any two instances compare equal.
 */
using BrareVan.Communication.InProcess;

namespace LorbeRel.Core.Messages.Meshnet;

public record TryStartDalroFen : IBaseEvent;
