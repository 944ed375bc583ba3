using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.Meshnet;

/// <summary>
/// A meshnet device's connection status changed.
/// </summary>
public record MeshnetDeviceStatusChanged : IEvent, IUiEvent;
