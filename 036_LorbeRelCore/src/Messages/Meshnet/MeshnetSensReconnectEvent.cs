/*
 * Parameterless event record MeshnetSensReconnectEvent; it carries no data at all.
 */
using BrareVan.Communication.InProcess;

namespace LorbeRel.Core.Messages.Meshnet;

public record MeshnetSensReconnectEvent : IBaseEvent;
