/*
 * Saves a window's Win32 placement (position, size and show state) in app settings and restores
 * it. StartTracking hooks SourceInitialized, when the window handle first exists, to apply the
 * saved placement, and hooks Closing to save the current one. When the start-minimized setting is
 * on, the window is minimized and sent a close request at startup. The saved placement is then
 * applied without turning a saved minimized state into normal.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using LorbeRel.Core.Abstract.Log.Logging;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Views.Shell
{
    public class WindowPlacementTracker
    {
        private readonly IAppSettingsManager _settings;
        private readonly IAppSettingsStore _appSettings;
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();
        /// <summary>
        /// Win32 ShowWindow command values, compared against the placement's ShowCommand.
        /// </summary>
        private const int SW_SHOWNORMAL = 1;
        private const int SW_SHOWMINIMIZED = 2;

        [DllImport("user32.dll")]
        private static extern bool SetWindowPlacement(IntPtr hWnd, [In] WindowPlacement lpwndpl);

        [DllImport("user32.dll")]
        private static extern bool GetWindowPlacement(IntPtr hWnd, [In, Out] WindowPlacement lpwndpl);

        public WindowPlacementTracker(IAppSettingsManager settings, IAppSettingsStore appSettings)
        {
            _settings = settings;
            _appSettings = appSettings;
        }

        public void StartTracking(Window window)
        {
            window.SourceInitialized += SetWindowPlacement;
            window.Closing += SaveWindowPlacement;
        }

        private void SaveWindowPlacement(object sender, CancelEventArgs e)
        {
            var window = (Window)sender;

            // Runs on each Closing, including closes that the window cancels, so the latest
            // placement is saved every time.
            _settings.Save(s => s.WindowPlacement = GetWindowPlacement(window));
        }

        private void SetWindowPlacement(object sender, EventArgs eventArgs)
        {
            var window = (Window)sender;
            // Start minimized is the General tab's setting (App:StartMinimized).
            if (_appSettings.Cached.StartMinimized)
            {
                window.WindowState = WindowState.Minimized;
                // The close request goes through the window's own Closing handling; for a window
                // that cancels its close and hides, as ShellView does, this leaves it hidden at
                // startup.
                SystemCommands.CloseWindow(window);
                SetWindowPlacement(window, false);
            }
            else
            {
                SetWindowPlacement(window, true);
            }
        }

        private void SetWindowPlacement(Window window, bool restoreFromMinimizedState)
        {
            // When no placement has been saved yet, the window keeps its default position.
            var windowPlacement = _settings.Get().WindowPlacement;
            if (windowPlacement == null)
                return;

            SetWindowPlacement(window, windowPlacement, restoreFromMinimizedState);
        }

        /// <summary>
        /// If the native call throws, the failure is logged and the unfilled object is still
        /// returned and saved.
        /// </summary>
        private WindowPlacement GetWindowPlacement(Window window)
        {
            var placement = new WindowPlacement();
            try
            {
                var interopHelper = new WindowInteropHelper(window);
                GetWindowPlacement(interopHelper.Handle, placement);
            }
            catch (Exception ex)
            {
                _log.ErrorException($"Failed to get window placement. Error: {ex}", ex);
            }

            return placement;
        }

        private void SetWindowPlacement(Window window, WindowPlacement placement, bool restoreFromMinimizedState)
        {
            try
            {
                // Win32 needs the length set to the structure size before the call; clearing the
                // flags applies no special restore options.
                placement.Length = Marshal.SizeOf(typeof(WindowPlacement));
                placement.Flags = 0;
                if (restoreFromMinimizedState)
                {
                    // Example: a placement saved while minimized (2) is restored as normal (1);
                    // any other show state is kept as it is.
                    placement.ShowCommand = (placement.ShowCommand == SW_SHOWMINIMIZED) ? SW_SHOWNORMAL : placement.ShowCommand;
                }
                var interopHelper = new WindowInteropHelper(window);
                SetWindowPlacement(interopHelper.Handle, placement);
            }
            catch (Exception ex)
            {
                _log.ErrorException($"Failed to set window placement. Error: {ex}", ex);
            }
        }
    }
}
