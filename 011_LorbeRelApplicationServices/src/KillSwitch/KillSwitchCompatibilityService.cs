/*
 * Decides whether the user may use the kill switch by asking the injected connection permission
 * checker. Kill switch availability therefore follows the same permission result as connecting,
 * returned unchanged.
 */
using LorbeRel.Core.Interfaces.KillSwitch;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Core.Interfaces.AutoConnect;

namespace LorbeRel.Application.Services.KillSwitch;

public class KillSwitchCompatibilityService : IKillSwitchCompatibilityService
{
    private readonly IConnectionPermissionChecker _connectionPermissionChecker;

    public KillSwitchCompatibilityService(IConnectionPermissionChecker connectionPermissionChecker)
    {
        _connectionPermissionChecker = connectionPermissionChecker;
    }

    public async Task<bool> UserIsAllowedToUse()
    {
        return await _connectionPermissionChecker.IsUserAllowedToConnect(); // the checker's all-criteria check (default parameters)
    }
}
