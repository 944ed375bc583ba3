/*
 * Asynchronously decides whether the user is allowed to use the kill switch.
 */
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.KillSwitch;

public interface IKillSwitchCompatibilityService
{
    Task<bool> UserIsAllowedToUse();
}
