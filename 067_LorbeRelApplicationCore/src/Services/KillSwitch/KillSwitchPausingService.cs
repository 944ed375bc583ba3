/*
 * Holds a settings manager and a PausingLocked flag for pausing kill switches, but both pause
 * methods are marked obsolete and have empty bodies, so calls change nothing.
 */
using System;
using LorbeRel.Core.Interfaces.Settings;
namespace LorbeRel.Application.Core.Services.KillSwitch;

public class KillSwitchPausingService
{
    private readonly IServiceSettingsManager _serviceSettingsManager;
    private const bool EnableKillSwitchPausingService = false;

    /// <summary>
    /// Starts false; no shown code sets it.
    /// </summary>
    public bool PausingLocked { get; private set; } = false;

    public KillSwitchPausingService(IServiceSettingsManager serviceSettingsManager)
    {
        _serviceSettingsManager = serviceSettingsManager;
    }

    [Obsolete("Method disabled")]
    public void PauseKillSwitches(bool lockPausing = false)
    {
    }

    [Obsolete("Method disabled")]
    public void UnpauseKillSwitches(bool unlockPausing = false)
    {
    }
}
