/*
 * Searches the WPF visual tree from an element: up through parents for the nearest ancestor of a
 * type, or down, depth first, for the first descendant of it.
 */
using System.Windows;
using System.Windows.Media;

namespace ObteMex.Misc
{
    public static class DependencyObjectExtensions
    {
        /// <summary>
        /// The nearest visual ancestor of type T, or null.
        /// </summary>
        public static T GetParentOfType<T>(this DependencyObject element) where T : DependencyObject
        {
            // The element itself is never tested, and a null element gives null.
            var parent = element == null ? null : VisualTreeHelper.GetParent(element);
            while (parent != null && parent is not T)
            {
                parent = VisualTreeHelper.GetParent(parent);
            }

            return parent as T;
        }

        /// <summary>
        /// The first visual descendant of type T (depth first), or null.
        /// </summary>
        public static T GetChildOfType<T>(this DependencyObject element) where T : DependencyObject
        {
            if (element == null)
            {
                return null;
            }

            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                var child = VisualTreeHelper.GetChild(element, i);
                // A matching child wins before its own subtree, which is searched fully before the
                // next sibling.
                var result = child as T ?? child.GetChildOfType<T>();
                if (result != null)
                {
                    return result;
                }
            }

            return null;
        }
    }
}
