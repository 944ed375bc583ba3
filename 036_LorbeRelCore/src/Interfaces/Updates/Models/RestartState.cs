namespace LorbeRel.Core.Interfaces.Updates.Models;

/// <summary>
/// None is the default value when no restart happened.
/// </summary>
public enum RestartState
{
    None,
    Restarted
}
