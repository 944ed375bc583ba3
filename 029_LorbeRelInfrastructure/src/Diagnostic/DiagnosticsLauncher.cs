/*
 * Starts the diagnostics executable from the entry assembly's directory through the injected
 * process launcher, then brings its window forward. The tool path is fixed once in the
 * constructor. After a successful launch, every running process with the same process name gets
 * its main window restored and set to the foreground through user32 calls.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using Liberation.Configuration;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.Shell;

namespace LorbeRel.Infrastructure.Diagnostic;

public class DiagnosticsLauncher : IDiagnosticsLauncher
{
    private const string DiagnosticsExe = "Diagnostics.exe";
    private readonly string _diagnosticsToolPath;
    private readonly IProcessLauncher _processLauncher;

    public DiagnosticsLauncher(
            ISandboxAssembliesCacheProvider sandboxAssembliesCacheProvider,
            IProcessLauncher processLauncher)
    {
        _processLauncher = processLauncher;
        _diagnosticsToolPath = Path.Combine(sandboxAssembliesCacheProvider.EntryAssemblyDirectory(), DiagnosticsExe);
    }

    public void Start()
    {
        var process = _processLauncher.Launch(_diagnosticsToolPath, string.Empty);

        // A null result means nothing was launched, so no windows are touched.
        if (process != null)
        {
            // Matches by name rather than the returned process, so already-running copies of the
            // tool are also brought forward.
            foreach (var p in Process.GetProcessesByName(process.ProcessName))
            {
                ShowWindow(p.MainWindowHandle, SW_SHOWNORMAL);
                SetForegroundWindow(p.MainWindowHandle);
            }
        }
    }

    [DllImport("user32.dll", CharSet=CharSet.Auto, SetLastError=true)]
    private static extern bool ShowWindow(IntPtr hwnd, int nCmdShow);

    [DllImport("user32.dll", SetLastError=true)]
    [return: MarshalAs(UnmanagedType.Bool)]
    private static extern bool SetForegroundWindow(IntPtr hwnd);

    /// <summary>
    /// The Win32 show command that activates and displays a window at its normal size and position.
    /// </summary>
    private const int SW_SHOWNORMAL = 1;
}
