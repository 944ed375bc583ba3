/*
 * Works out which kill-switch mode is currently blocking traffic and temporarily relaxes it
 * through the settings manager. Full mode takes precedence: lite mode is checked only when full
 * mode is off, and when neither applies nothing changes.
 */
using LorbeRel.Core.Interfaces.Settings;
using Microsoft.Extensions.Logging;
using System.Threading.Tasks;

namespace LorbeRel.Application.UIServices.Login;

public class KillSwitchAuthState : IKillSwitchAuthState
{
    private readonly IKillSwitchSettingsManager _killSwitchSettingsManager;
    private readonly ILogger<KillSwitchAuthState> _logger;

    public KillSwitchAuthState(IKillSwitchSettingsManager killSwitchSettingsManager, ILogger<KillSwitchAuthState> logger)
    {
        _killSwitchSettingsManager = killSwitchSettingsManager;
        _logger = logger;
    }

    public async Task DisableKillSwitch()
    {
        if (IsKillSwitchInFullModeEnabled())
        {
            _logger.LogInformation("Disabling Kill switch");
            await _killSwitchSettingsManager.TemporarilyDisableKillSwitch();
        }
        else if (await IsKsLiteEngaged())
        {
            _logger.LogInformation("Disabling Kill switch lite");
            await _killSwitchSettingsManager.TemporarilyEnableInternetUsingLeakBlock();
        }
        else
        {
            _logger.LogDebug("Disabling Kill switch not applicable");
        }
    }

    /// <summary>
    /// Lite mode counts as engaged only when the internet kill switch is on and leak block is
    /// enabled. The async leak-block query is skipped when the switch is off.
    /// </summary>
    public async Task<bool> IsKsLiteEngaged()
    {
        var result = _killSwitchSettingsManager.IsInternetKillSwitchEnabled();
        if (result)
        {
            result = await _killSwitchSettingsManager.IsLeakBlockEnabled();
        }

        return result;
    }

    public bool IsKillSwitchInFullModeEnabled()
    {
        return (_killSwitchSettingsManager.IsInternetKillSwitchEnabled() &&
               _killSwitchSettingsManager.IsInternetKillSwitchInFullMode());
    }
}
