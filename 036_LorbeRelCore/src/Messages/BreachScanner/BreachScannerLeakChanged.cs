using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.BreachScanner;

/// <summary>
/// The stored breach (leak) list changed; the breach scanner view reloads it.
/// </summary>
public sealed record BreachScannerLeakChanged : IUiEvent;
