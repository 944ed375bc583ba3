using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.Settings;

/// <summary>
/// Asks the main window to show the settings tab.
/// </summary>
public sealed record SettingsRequestMessage : IUiEvent;
