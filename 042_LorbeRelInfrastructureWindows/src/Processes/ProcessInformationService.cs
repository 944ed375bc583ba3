/*
 * Lists running Windows processes as ActiveProcess records and answers a few questions about
 * single processes. FindProcesses picks a set of processes, sorts it by name and maps each one
 * through ParseProcess. ParseProcess classifies a process as an Appx package, PWA, hosted service
 * or native app, and fills in its display name, arguments and icon. Command lines and process
 * owners come from WMI Win32_Process queries. The other public methods report memory use and look
 * up processes by name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Threading.Tasks;
using LorbeRel.Core.Abstract.Log.Logging;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Models.Process;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Shared;

namespace LorbeRel.Infrastructure.Windows.Processes
{
    public class ProcessInformationService : IProcessInformationService
    {
        private readonly ILog _logger = LogProvider.GetCurrentClassLogger();
        
        public virtual IEnumerable<ActiveProcess> FindProcesses(bool showAllProcesses = false)
        {
            var processes = Process.GetProcesses();

            // Without showAllProcesses, only processes with a main window are kept, one per
            // executable path compared case-insensitively. With it, every process is deduplicated
            // by path and svchost instances are unioned back in, so they survive the
            // deduplication. WWAHost processes are added in both cases, and Union drops any
            // process instance that appears twice.
            var selected = (showAllProcesses
                    ? processes.SafeDistinctBy(p => p.MainModule.FileName, StringComparer.OrdinalIgnoreCase).Union(
                        processes.Where(IsServiceHost))
                    : processes.Where(IsDesktopApp)
                        .SafeDistinctBy(p => p.MainModule.FileName, StringComparer.OrdinalIgnoreCase))
                .Union(processes.Where(IsPwaHost))
                .OrderBy(p => p.ProcessName, StringComparer.OrdinalIgnoreCase);

            // The query is deferred, so every enumeration by the caller runs ParseProcess and its
            // WMI queries again. Processes that fail parsing are dropped here.
            var activeProcesses = selected.Select(p => ParseProcess(p, showAllProcesses)).Where(p => p != null);

            return activeProcesses;
        }

        public bool IsProcessRunningForCurrentUser(string processName)
        {
            // Backslashes and single quotes are escaped so the name stays inside the WQL string
            // literal. A null name is queried as an empty name.
            var escapedName = (processName ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'");
            var processes =
                new ManagementObjectSearcher("Select * From Win32_Process where Name='" + escapedName + "'");
            foreach (ManagementObject process in processes.Get())
            {
                string[] output = new string[2];
                // GetOwner writes the user into index 0 and the domain into index 1 of the
                // argument array.
                process.InvokeMethod("GetOwner", output);
                var username = output[0];
                var domain = output[1] ?? string.Empty;
                _logger.Info($"Trying to get process [{processName}] owner. Username: [{username}], Domain: [{domain}]");
                _logger.Info($"Environment: Username: [{Environment.UserName}], Domain: [{Environment.UserDomainName}]");
                // Processes with a blank owner are skipped. The first process with a non-blank
                // owner decides the result, and later matches are never checked.
                if (!string.IsNullOrWhiteSpace(username))
                    return username.Equals(Environment.UserName, StringComparison.InvariantCultureIgnoreCase) &&
                           domain.Equals(Environment.UserDomainName, StringComparison.InvariantCultureIgnoreCase);
            }

            return false;
        }
        
        public Task<string> GetRamUsageWithCurrentProcess()
        {
            // Integer division truncates, so 1,572,864 bytes reports as 1 MB.
            const long megabyte = 1024 * 1024;
            using var process = Process.GetCurrentProcess();
            // These GC figures describe the machine as observed at the most recent garbage
            // collection.
            var memory = GC.GetGCMemoryInfo();
            return Task.FromResult(
                $"process: {process.PrivateMemorySize64 / megabyte} MB, machine: {memory.MemoryLoadBytes / megabyte} MB of {memory.TotalAvailableMemoryBytes / megabyte} MB in use");
        }

        public int? GetProcessIdFromProcessName(string processName)
        {
            var processes = Process.GetProcesses();

            foreach (var process in processes)
            {
                // The comparison is exact and case-sensitive, and ProcessName has no ".exe"
                // suffix. The first match in GetProcesses order wins.
                if (process.ProcessName == processName)
                {
                    return process.Id;
                }
            }

            return null;
        }

        private ActiveProcess ParseProcess(Process p, bool argumentsRequired)
        {
            try
            {
                // Reading MainModule can throw for processes the caller cannot inspect; the catch
                // below turns that into null.
                var fileName = p.MainModule.FileName;
                if (string.IsNullOrEmpty(fileName) || string.IsNullOrEmpty(p.ProcessName))
                {
                    return null;
                }

                // A null package means the process is handled as a non-packaged app.
                var appxPackage = AppxPackage.FromProcess(p);

                if (appxPackage != null)
                {
                    return new ActiveProcess(
                        p.ProcessName,
                        GetAppxDisplayName(p, appxPackage),
                        fileName,
                        GetCommandLineArguments(p),
                        IsPwaHost(p) ? AppType.Pwa : AppType.AppxPackage,
                        GetAppxIconPath(p, appxPackage));
                }

                // For svchost, the per-process WMI command-line query is skipped unless arguments
                // were requested.
                return new ActiveProcess(
                    p.ProcessName,
                    GetProcessDisplayName(p, fileName),
                    fileName,
                    IsServiceHost(p) && !argumentsRequired ? string.Empty : GetCommandLineArguments(p),
                    IsServiceHost(p) ? AppType.HostedService : AppType.Native,
                    null);
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static string GetProcessDisplayName(Process process, string fileName)
        {
            // If the file is missing or has a blank FileDescription, the process name is used
            // instead.
            if (!File.Exists(fileName))
            {
                return process.ProcessName;
            }
            var description = FileVersionInfo.GetVersionInfo(fileName).FileDescription;

            if (string.IsNullOrWhiteSpace(description))
            {
                description = process.ProcessName;
            }

            return description;
        }

        private static string GetAppxDisplayName(Process hostProcess, AppxPackage appxPackage)
        {
            var appsToExcludeUri = new List<AppxApp>();

            if (appxPackage.Apps.Count == 0)
            {
                return appxPackage.LoadResourceString(appxPackage.DisplayName) ?? appxPackage.DisplayName;
            }

            // Finds the package apps whose combined path exactly equals the host's executable
            // path, using a case-sensitive comparison. Only a single match supplies the name. Zero
            // or several matches fall back to the package name, and an unresolved resource string
            // falls back to the raw value.
            appsToExcludeUri.AddRange(appxPackage.Apps.Where(a =>
                Path.Combine(appxPackage.Path, a.Executable ?? string.Empty) == hostProcess?.MainModule?.FileName));

            if (appsToExcludeUri.Count == 1)
            {
                return appxPackage.LoadResourceString(appsToExcludeUri.First().DisplayName) ??
                       appsToExcludeUri.First().DisplayName;
            }

            return appxPackage.LoadResourceString(appxPackage.DisplayName) ?? appxPackage.DisplayName;
        }

        private static string GetAppxIconPath(Process hostProcess, AppxPackage appxPackage)
        {
            var resultPath = string.Empty;

            var appsToExcludeUri = new List<AppxApp>();

            if (appxPackage.Apps.Count > 0)
            {
                // This selects the apps that are not the host executable. If there is exactly one,
                // its SmallLogo is used; otherwise the package Logo is used. For example, a
                // two-app package whose host runs one of the apps shows the other app's small
                // logo.
                appsToExcludeUri.AddRange(appxPackage.Apps.Where(a =>
                    Path.Combine(appxPackage.Path, a.Executable ?? string.Empty) !=
                    hostProcess.MainModule.FileName));

                resultPath = appxPackage.FindHighestScaleQualifiedImagePath(appsToExcludeUri.Count == 1
                    ? appsToExcludeUri.First().SmallLogo
                    : appxPackage.Logo);
            }

            // This also covers packages with no apps, where resultPath stays empty, so the
            // executable path becomes the icon source.
            if (!File.Exists(resultPath))
            {
                return hostProcess.MainModule.FileName;
            }

            return resultPath;
        }

        private string GetCommandLineArguments(Process process)
        {
            using (var searcher =
                new ManagementObjectSearcher(
                    $"SELECT CommandLine FROM Win32_Process WHERE ProcessId = {process.Id}"))
            using (var objects = searcher.Get())
            {
                // A process ID matches at most one row. A process that has already exited yields
                // no row and is treated as having no arguments.
                var commandLine = objects.Cast<ManagementBaseObject>().SingleOrDefault()?["CommandLine"]?.ToString();

                if (string.IsNullOrWhiteSpace(commandLine))
                {
                    return string.Empty;
                }

                if (commandLine.StartsWith("\""))
                {
                    // The first quoted segment is taken as the executable. For "\"C:\App\a.exe\"
                    // --x", removing "\"C:\App\a.exe\"" and trimming leaves "--x".
                    var processName = commandLine.Split(new[] {"\""}, StringSplitOptions.RemoveEmptyEntries).First();
                    return commandLine.Replace("\"" + processName + "\"", "").Trim();
                }
                
                // Unquoted command lines are split on single spaces and the first token is
                // dropped, so "notepad.exe file.txt" gives "file.txt".
                var parameters = commandLine.Split(' ').ToList();
                
                if (parameters.Count == 0)
                {
                    return string.Empty;
                }

                parameters.Remove(parameters.First());
                
                return string.Join(" ", parameters);
            }
        }

        private bool IsDesktopApp(Process process)
        {
            return process.MainWindowHandle != IntPtr.Zero;
        }

        private bool IsPwaHost(Process process)
        {
            // This is a case-insensitive substring test, so any process name containing WWAHost
            // matches.
            return process.ProcessName.IndexOf("WWAHost", StringComparison.OrdinalIgnoreCase) != -1;
        }

        private bool IsServiceHost(Process process)
        {
            // This is a substring test as well, so names that merely contain svchost are treated
            // as service hosts.
            return process.ProcessName.IndexOf("svchost", StringComparison.OrdinalIgnoreCase) != -1;
        }
    }
}
