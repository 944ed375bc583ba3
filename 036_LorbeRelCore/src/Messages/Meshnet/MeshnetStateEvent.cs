/*
 * Event record carrying a MeshnetState value to whoever handles it.
 */
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Models.Meshnet;

namespace LorbeRel.Core.Messages.Meshnet;

public record MeshnetStateEvent(MeshnetState State) : IBaseEvent;
