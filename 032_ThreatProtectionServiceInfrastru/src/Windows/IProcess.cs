/*
 * Wraps lookup of running processes by name, returning an array of Process objects.
 */
using System.Diagnostics;

namespace ThreatProtectionService.Infrastructure.Windows
{
    public interface IProcess
    {
        public Process[] GetProcessesByName(string name);
    }
}
