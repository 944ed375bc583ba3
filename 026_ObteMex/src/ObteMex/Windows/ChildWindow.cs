/*
 * Window base class that, when another window already serves as the application's main window,
 * takes that window as its owner and returns focus to it while closing.
 */
using System.ComponentModel;
using System.Windows;

namespace ObteMex.Windows;

public class ChildWindow : Window
{
    public ChildWindow()
    {
        if (Application.Current.MainWindow != this && Application.Current.MainWindow is not null)
        {
            Owner = Application.Current.MainWindow;
            Closing += (object? sender, CancelEventArgs args) =>
            {
                Owner.Focus();
            };
        }
    }

    public bool AlignToCenter { get; set; } = true;
}
