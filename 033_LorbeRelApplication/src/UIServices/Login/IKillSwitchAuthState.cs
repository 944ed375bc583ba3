/*
 * Declares kill-switch queries and a disable action used during authentication.
 */
using System.Threading.Tasks;

namespace LorbeRel.Application.UIServices.Login;

public interface IKillSwitchAuthState
{
    Task DisableKillSwitch();
    Task<bool> IsKsLiteEngaged();
    bool IsKillSwitchInFullModeEnabled();
}
