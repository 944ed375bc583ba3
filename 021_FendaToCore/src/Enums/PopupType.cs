namespace FendaTo.Core.Enums;

/// <summary>
/// Starts at 1 so an unset value 0 is distinguishable from a real popup type.
/// </summary>
public enum PopupType
{
    InApp = 1,
    Push,

    // Members the application's callers use
    ConnectionView,
    MapView,
    ServerMaintenanceChoice,
    ServerSelectionChange
}
