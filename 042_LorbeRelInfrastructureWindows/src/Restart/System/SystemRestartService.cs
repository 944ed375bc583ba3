/*
 * Asks the operating system's shutdown tool to restart at once, without a console window.
 */
using System.Diagnostics;
using LorbeRel.Core.Interfaces.Restart;

namespace LorbeRel.Infrastructure.Windows.Restart.System;

/// <summary>
/// Restarts the computer at once.
/// </summary>
public class SystemRestartService : ISystemRestartService
{
    public void Restart()
    {
        // /r means restart, and /t 0 sets a zero-second delay.
        Process.Start(new ProcessStartInfo("shutdown", "/r /t 0") { CreateNoWindow = true, UseShellExecute = false });
    }
}
