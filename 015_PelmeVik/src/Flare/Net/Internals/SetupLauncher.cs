/*
 * Starts a setup executable with the runas verb and then runs an optional callback the host can
 * use to shut itself down.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace Flare.Net.Internals;

internal class SetupLauncher
{
    public bool Start(string setupFile, string arguments, Action shutdownCallback = null)
    {
        if (!File.Exists(setupFile))
            return false;

        var startedProcess = StartSetupProcess(setupFile, arguments);
        // The callback runs whenever the file exists, whatever Process.Start returned.
        shutdownCallback?.Invoke();

        return startedProcess;
    }

    protected virtual bool StartSetupProcess(string setupFile, string arguments)
    {
        var startInfo = new ProcessStartInfo(setupFile)
        {
            Arguments = arguments,
            CreateNoWindow = true,
            Verb = "runas"
        };

        var process = new Process { StartInfo = startInfo };
        return process.Start();
    }
}
