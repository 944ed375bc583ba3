/*
 * Parameterless event record, named as a request to enable Meshnet.
 */
using BrareVan.Communication.InProcess;

namespace LorbeRel.Core.Messages.Meshnet;

public record EnableMeshnet : IBaseEvent;
