namespace LorbeRel.Core.Models.DarkWebMonitor;

public enum DarkWebMonitorStatusIndicator
{
    Disabled,
    ActiveBreachesDetected,
    NoActiveBreachesDetected,

    // Members the application's callers use
    OK,
    Warning
}
