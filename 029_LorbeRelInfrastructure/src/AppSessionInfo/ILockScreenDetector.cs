/*
 * Contract with two checks: whether the workstation is locked and whether the logon UI is running.
 */
namespace LorbeRel.Infrastructure.AppSessionInfo;

public interface ILockScreenDetector
{
    bool IsWorkstationLocked();
    bool IsLogonUiRunning();
}
