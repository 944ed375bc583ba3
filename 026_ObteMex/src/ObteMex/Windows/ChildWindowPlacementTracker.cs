using System;
using System.Windows;

namespace ObteMex.Windows
{
    /// <summary>
    /// Keeps the windows a window owns centred on it while it moves or changes size.
    /// </summary>
    public static class ChildWindowPlacementTracker
    {
        public static void StartAdjustingPlacementToCenter(Window window)
        {
            void Center(object sender, EventArgs e)
            {
                foreach (Window child in window.OwnedWindows)
                {
                    child.Left = window.Left + (window.ActualWidth - child.ActualWidth) / 2;
                    child.Top = window.Top + (window.ActualHeight - child.ActualHeight) / 2;
                }
            }

            window.LocationChanged += Center;
            window.SizeChanged += (s, e) => Center(s, e);
        }
    }
}
