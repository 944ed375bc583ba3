namespace LorbeRel.Core.Models.DarkWebMonitor;

public enum DarkWebMonitorStatusIndicator
{
    Disabled,
    ActiveBreachesDetected,
    NoActiveBreachesDetected
}
