/*
 * Single asynchronous call that pauses the kill switch for the next disconnect.
 */
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.KillSwitch;

public interface IKillSwitchSuspendService
{
    Task PauseForNextDisconnect();
}
