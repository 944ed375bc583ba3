using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.BreachScanner;

/// <summary>
/// The breach scanner's leak list changed; readers fetch it again.
/// </summary>
public sealed record BreachScannerLeakChangedMessage : IUiEvent;
