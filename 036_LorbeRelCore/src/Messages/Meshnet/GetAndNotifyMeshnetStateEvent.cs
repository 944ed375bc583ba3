/*
 * Parameterless event record, named for fetching and announcing the Meshnet state.
 */
using BrareVan.Communication.InProcess;

namespace LorbeRel.Core.Messages.Meshnet;

public record GetAndNotifyMeshnetStateEvent : IBaseEvent;
