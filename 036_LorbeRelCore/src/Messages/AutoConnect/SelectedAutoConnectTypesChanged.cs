using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.AutoConnect;

/// <summary>
/// The kinds of network auto-connect acts on were changed.
/// </summary>
public sealed record SelectedAutoConnectTypesChanged : IEvent;
