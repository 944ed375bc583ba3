/*
 * Gives a child window a custom title area for dragging: InitializeWindowChrome tries to attach a
 * WindowChrome first, and only if that throws does it hook HeaderBar_MouseMove on the header bar
 * and drop the standard window style.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shell;

namespace ObteMex.Windows
{
    public class DragableAndResizableWindow : ChildWindow
    {
        /// <summary>
        /// Used to support dragging and resizing on windows
        /// </summary>
        protected void InitializeWindowChrome(ContentControl headerBar, Window window)
        {
            if (window == null)
            {
                return;
            }

            try
            {
                // CaptionHeight 34 makes the top 34 units of the window act as its title bar for
                // dragging.
                var chrome = new WindowChrome { CaptionHeight = 34, GlassFrameThickness = new Thickness(0, 0, 0, 1) };

                WindowChrome.SetWindowChrome(window, chrome);
            }
            catch
            {
                headerBar.MouseMove += HeaderBar_MouseMove;
                WindowStyle = WindowStyle.None;
            }
        }

        protected void HeaderBar_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    // A maximized window is restored before dragging, so it can move.
                    if (WindowState == WindowState.Maximized)
                    {
                        WindowState = WindowState.Normal;
                    }

                    // DragMove needs the left button held, which the check above ensures; its
                    // exceptions are swallowed.
                    DragMove();
                }
            }
            catch
            {
            }
        }
    }
}
