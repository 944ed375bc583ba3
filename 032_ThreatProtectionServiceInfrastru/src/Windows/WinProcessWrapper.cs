/*
 * Forwards name-based process lookups to Process.GetProcessesByName behind the IProcess interface.
 */
using System.Diagnostics;

namespace ThreatProtectionService.Infrastructure.Windows;

public sealed class WinProcessWrapper : IProcess
{
    public Process[] GetProcessesByName(string name) => Process.GetProcessesByName(name);
}
