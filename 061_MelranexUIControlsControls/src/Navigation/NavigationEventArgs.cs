using System.Windows;

namespace Melranex.UI.Controls.Controls.Navigation;

public delegate void NavigationEventHandler(object sender, NavigationEventArgs e);

/// <summary>
/// A request to navigate to the Target crumb.
/// </summary>
public class NavigationEventArgs : RoutedEventArgs
{
    public NavigationEventArgs(RoutedEvent routedEvent, IBreadcrumb target) : base(routedEvent)
    {
        Target = target;
    }

    public IBreadcrumb Target { get; }
}
