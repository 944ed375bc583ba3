/*
 * Hands a mouse wheel event from a control to its logical parent by marking the original handled
 * and raising a copy on the parent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace LorbeRel.Application.Core.ViewModels.Meshnet.Lists
{
    public static class MeshnetViewHelpers
    {
        public static void BubbleUpMouseWheelEvent(this object sender, MouseWheelEventArgs e)
        {
            if (e.Handled || sender == null)
                return;

            // The cast throws unless the sender is a Control; with no UIElement parent the event
            // stays unhandled.
            if (((Control)sender).Parent is not UIElement parent)
                return;

            e.Handled = true;
            // The copy keeps the device, timestamp and delta and names the sender as its source.
            var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
            {
                RoutedEvent = UIElement.MouseWheelEvent,
                Source = sender
            };
            parent.RaiseEvent(eventArg);
        }
    }
}
