using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.BreachScanner;

/// <summary>
/// Asks the main window to show the breach scanner tab.
/// </summary>
public sealed record DisplayBreachScannerTabMessage : IUiEvent;
