/*
 * Starts an external diagnostics tool at a path fixed at construction; each Start call launches a
 * new process and does not wait for it.
 */
using System.Diagnostics;
using LorbeRel.Core.Interfaces.Settings;

namespace LorbeRel.Views.Settings.AdvancedSettings
{
    public class DiagnosticsLauncher : IDiagnosticsLauncher
    {
        private readonly string _diagnosticsToolPath;
        public DiagnosticsLauncher(string diagnosticsToolPath)
        {
            _diagnosticsToolPath = diagnosticsToolPath;
        }

        public void Start()
        {
            Process.Start(_diagnosticsToolPath);
        }
    }
}
