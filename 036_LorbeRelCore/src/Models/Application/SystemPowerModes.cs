namespace LorbeRel.Core.Models.Application;
/// <summary>
/// Values start at 1, so a zero or default instance matches no named member.
/// </summary>
public enum SystemPowerModes : int
{
    Resume = 1,
    StatusChange = 2,
    Suspend = 3,

    // Members the application's callers use
    InSuspendMode,
    NormalOperation
}
