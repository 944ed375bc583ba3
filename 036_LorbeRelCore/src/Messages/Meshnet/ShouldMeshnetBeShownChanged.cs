/*
 * Payload-free sealed event raised when whether Meshnet is shown changes.
 */
using BrareVan.Communication.InProcess;

namespace LorbeRel.Core.Messages.Meshnet;

public sealed class ShouldMeshnetBeShownChanged : IBaseEvent
{ }
