/*
 * Sealed event class with no data, named for connecting after Meshnet is enabled.
 */
using BrareVan.Communication.InProcess;

namespace LorbeRel.Core.Messages.Meshnet;

public sealed class MeshnetConnectAfterEnablingMesh : IBaseEvent;
