/*
 * Extends the Caliburn.Micro window manager with a non-modal show that completes only when the
 * window closes. ShowAsync creates the window and brings up the main window if it is hidden or
 * minimized. If the main window was minimized, it waits for that window's state to change. It then
 * shows the dialog and awaits the dialog's Closed event. WindowShown is raised once when the
 * dialog shows and once when it closes, so listeners can turn an overlay on and off.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using Caliburn.Micro;
using Liberation.OS.Native;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Models.Application;
using LorbeRel.Shared;
using TaskCompletionSource = LorbeRel.Shared.TaskCompletionSource;

namespace LorbeRel.Views.Shell
{
    public class AppWindowManager : WindowManager, IAppWindowManager
    {
        public event EventHandler<WindowShownEventArgs> WindowShown;

        /// <summary>
        /// Passes the view model to the base modal dialog with no context or settings; the result
        /// is the dialog's DialogResult.
        /// </summary>
        public Task<bool?> ShowDialogAsync<TViewModel>(TViewModel viewModel) => base.ShowDialogAsync(viewModel, null, null);

        public async Task ShowAsync<TViewModel>(TViewModel viewModel, bool shouldShowOverlay = true)
        {
            // Two completion sources order the method: the first is released by the main window's
            // next state change, the second by the dialog closing.
            var stateChangedTcs = new TaskCompletionSource();
            var closeTcs = new TaskCompletionSource();

            var dialogWindow = CreateWindow(viewModel, true, null, null);

            dialogWindow.Closed += ClosedHandler;

            var mainWindow = System.Windows.Application.Current.MainWindow;

            if (mainWindow != null && !mainWindow.IsVisible)
            {
                // A hidden main window is shown minimized without taking activation.
                User32.ShowWindow(new WindowInteropHelper(mainWindow).Handle, User32.WindowShowStyle.SW_SHOWMINNOACTIVE);
            }

            if (mainWindow != null && mainWindow.WindowState == WindowState.Minimized)
            {
                mainWindow.Show();
                try
                {
                    User32.FlashWindowUntillFocus(new WindowInteropHelper(mainWindow).Handle);
                }
                catch (System.ComponentModel.Win32Exception)
                {
                    // Wil fail if user changes focus while windows flasher is running
                    // Eat the exception as this is not interesting to us.
                }

                // The await holds the dialog back until the main window's state next changes, for
                // example when the user restores it from the taskbar.
                mainWindow.StateChanged -= MainWindowOnStateChanged;
                mainWindow.StateChanged += MainWindowOnStateChanged;
                await stateChangedTcs.Task;
            }

            // Shown non-modally, so the await on closeTcs is what makes the returned task finish
            // only after the window closes.
            dialogWindow.Show();
            OnWindowShown(shouldShowOverlay);
            await closeTcs.Task;

            void ClosedHandler(object sender, EventArgs args)
            {
                // The handler detaches itself, releases the final await and reports the overlay as
                // off.
                dialogWindow.Closed -= ClosedHandler;
                closeTcs.TrySetResult();
                OnWindowShown(false);
            }

            void MainWindowOnStateChanged(object sender, EventArgs args)
            {
                // The handler detaches after the first state change, so later minimize or restore
                // events do not touch this call.
                mainWindow.StateChanged -= MainWindowOnStateChanged;
                stateChangedTcs.TrySetResult();
            }

            void OnWindowShown(bool show)
            {
                // Raised with shouldShowOverlay when the dialog shows and false when it closes,
                // tagged with the view model's type.
                WindowShown?.Invoke(this, new WindowShownEventArgs(show, viewModel.GetType()));
            }
        }
    }
}
