/*
 * Finds the updater service's named pipe by listing pipes that match a pattern and returning the
 * first whose server process is named UpdaterWindowsService, or null if none match.
 */
using System;
using System.Diagnostics;
using ProtoCommunication=Melranex.Communication.Ipc.Core;

namespace LorbeRel.Infrastructure.Windows.Updater.Utils;

public static class ServicePipeHelper
{
    private const string UpdaterPipePattern = @"DraviRel\\LanroRen\\.+";
    private const string UpdaterServiceName = @"UpdaterWindowsService";
    
    public static string? GetPipeName()
    {
        foreach (string pipeName in ProtoCommunication.Utils.PipeTools.GetPipes(UpdaterPipePattern))
        {
            int pid = ProtoCommunication.Utils.PipeTools.GetNamedPipeServerProcessId(@".", pipeName);
            // A non-positive id means the pipe's server process could not be identified, so that
            // pipe is skipped.
            if (pid <= 0)
            {
                continue;
            }

            // GetProcessById throws if the process is no longer running, and that exception
            // reaches the caller.
            var process = Process.GetProcessById(pid);
            if (UpdaterServiceName.Equals(process.ProcessName, StringComparison.OrdinalIgnoreCase))
            {
                return pipeName;
            }
        }

        return null;
    }
}
