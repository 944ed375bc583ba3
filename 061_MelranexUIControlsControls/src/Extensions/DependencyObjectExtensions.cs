using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Melranex.UI.Controls.Extensions;

/// <summary>
/// Visual tree searches and collection helpers the controls use.
/// </summary>
public static class DependencyObjectExtensions
{
    /// <summary>
    /// The first descendant of type T, depth first, whose Name is childName (any name when
    /// childName is empty); null when none.
    /// </summary>
    public static T FindChild<T>(this DependencyObject parent, string childName) where T : DependencyObject
    {
        if (parent == null)
        {
            return null;
        }

        for (var i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
        {
            var child = VisualTreeHelper.GetChild(parent, i);
            if (child is T match && (string.IsNullOrEmpty(childName) || (child as FrameworkElement)?.Name == childName))
            {
                return match;
            }

            var found = child.FindChild<T>(childName);
            if (found != null)
            {
                return found;
            }
        }

        return null;
    }

    /// <summary>
    /// Every descendant of type T in the visual tree.
    /// </summary>
    public static IEnumerable<T> FindChildren<T>(this DependencyObject parent) where T : DependencyObject
    {
        if (parent == null)
        {
            yield break;
        }

        for (var i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
        {
            var child = VisualTreeHelper.GetChild(parent, i);
            if (child is T match)
            {
                yield return match;
            }

            foreach (var descendant in child.FindChildren<T>())
            {
                yield return descendant;
            }
        }
    }

    /// <summary>
    /// The nearest ancestor of type T in the visual tree, or null.
    /// </summary>
    public static T FindParent<T>(this DependencyObject child) where T : DependencyObject
    {
        var parent = child == null ? null : VisualTreeHelper.GetParent(child);
        while (parent != null && parent is not T)
        {
            parent = VisualTreeHelper.GetParent(parent);
        }

        return parent as T;
    }

    /// <summary>
    /// Adds every element; a null list adds nothing.
    /// </summary>
    public static void AddRange(this UIElementCollection collection, IEnumerable<UIElement> elements)
    {
        foreach (var element in elements ?? new List<UIElement>())
        {
            collection.Add(element);
        }
    }
}
