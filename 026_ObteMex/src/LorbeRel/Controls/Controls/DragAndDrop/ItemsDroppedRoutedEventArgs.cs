using System.Windows;

namespace LorbeRel.Controls.Controls.DragAndDrop
{
    /// <summary>
    /// Files and folders were dropped on a drop area.
    /// </summary>
    public class ItemsDroppedRoutedEventArgs : RoutedEventArgs
    {
        public ItemsDroppedRoutedEventArgs(RoutedEvent routedEvent, FileSystemObject[] fileSystemObjects)
            : base(routedEvent)
        {
            FileSystemObjects = fileSystemObjects;
        }

        public FileSystemObject[] FileSystemObjects { get; }
    }
}
