/*
 * Extension methods that activate the window behind a Caliburn.Micro view model or change its
 * window state. Each one does nothing when the attached view is not a Window.
 */
using System.Windows;
using Caliburn.Micro;

namespace LorbeRel.Application.Extensions;

public static class CaliburnExtensions
{
    public static void Focus(this ViewAware viewAware)
    {
        if (viewAware.GetView() is not Window window)
        {
            return;
        }
        window.Activate();
    }

    public static void Focus(this ViewAware viewAware, WindowState preferredState)
    {
        if (viewAware.GetView() is not Window window)
        {
            return;
        }
        // The state is set before Activate, so a minimized window is restored first and then
        // brought forward.
        window.WindowState = preferredState;
        window.Activate();
    }

    public static void SetWindowState(this ViewAware viewAware, WindowState preferredState)
    {
        if (viewAware.GetView() is not Window window)
        {
            return;
        }
        window.WindowState = preferredState;
    }
}
