/*
 * Resizes or clamps the application's main window. Every change runs through OnShell on the
 * application's dispatcher, so callers on any thread can use it. Nothing happens when there is no
 * application or no main window.
 */
using System.Windows;
using BrareVan.LorbeRel.Shell.Abstractions;

namespace LorbeRel.Views.Shell
{
    /// <summary>
    /// Sizes the shell (the application's main window) on its own dispatcher: back to the size its
    /// view gives it, and within the screen's work area.
    /// </summary>
    public class ShellWindowController : IShellWindowController
    {
        public void SetDefaultWindowSize()
        {
            OnShell(window =>
            {
                window.WindowState = WindowState.Normal;
                // ClearValue drops the locally set Width and Height, so each property falls back
                // to its style or default value.
                window.ClearValue(FrameworkElement.WidthProperty);
                window.ClearValue(FrameworkElement.HeightProperty);
            });
        }

        public void ConstrainWindow()
        {
            OnShell(window =>
            {
                Rect area = SystemParameters.WorkArea;
                window.MaxWidth = area.Width;
                window.MaxHeight = area.Height;
                // Keeps the window inside the work area. With an area from 0 to 1920 and a width
                // of 800, Left 1500 becomes min(1500, 1120) = 1120, and Left -50 becomes 0.
                window.Left = System.Math.Max(area.Left, System.Math.Min(window.Left, area.Right - window.ActualWidth));
                window.Top = System.Math.Max(area.Top, System.Math.Min(window.Top, area.Bottom - window.ActualHeight));
            });
        }

        private static void OnShell(System.Action<Window> action)
        {
            System.Windows.Application application = System.Windows.Application.Current;
            // Invoke runs the action synchronously and blocks the caller until it finishes.
            application?.Dispatcher.Invoke(() =>
            {
                if (application.MainWindow is Window window)
                {
                    action(window);
                }
            });
        }
    }
}
