namespace LorbeRel.Core.Models.Notifications;
/// <summary>
/// Implicit values follow declaration order, so appending keeps existing numbers stable.
/// </summary>
public enum EventSessionIdSource
{
    Settings,
    SplitTunneling,

    // Members the application's callers use
    SettingsWindow
}
