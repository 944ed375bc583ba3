using System.Windows;

namespace Melranex.UI.Controls.Controls.Buttons;

/// <summary>
/// An item of a button's drop-down list was clicked; Item is that entry.
/// </summary>
public class ItemClickedRoutedEventArgs : RoutedEventArgs
{
    public ItemClickedRoutedEventArgs(RoutedEvent routedEvent, object item) : base(routedEvent)
    {
        Item = item;
    }

    public object Item { get; }
}
