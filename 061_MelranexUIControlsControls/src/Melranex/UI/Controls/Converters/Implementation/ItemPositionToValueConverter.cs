using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Melranex.UI.Controls.Converters.Implementation
{
    /// <summary>
    ///     Converter that converts the current item position in the ItemsControl to the provided IsFirst, IsLast, IsInBetween values of any type.
    /// </summary>
    public sealed class ItemPositionToValueConverter : IValueConverter
    {
        /// <summary>
        ///     Value for the first row.
        /// </summary>
        public object FirstValue { get; set; }

        /// <summary>
        ///     Value for the last row.
        /// </summary>
        public object LastValue { get; set; }

        /// <summary>
        ///     Value for the between first and last row.
        /// </summary>
        public object InBetweenValue { get; set; }

        /// <summary>
        ///     Bool value to determine if the items are UI containers instead of actual data.
        ///     For example: there's an <see cref="ItemsControl" /> with collection of <see cref="FrameworkElement" />.
        ///     In this case we should set this value because the <see cref="ItemsControl.ItemsSource" /> contains
        ///     <see cref="UIElement" /> and not the actual data like int, string, other types.
        /// </summary>
        public bool ItemIsUIContainer { get; set; }

        /// <inheritdoc />
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Anything that is not a DependencyObject, null included, skips the lookup and gets
            // InBetweenValue.
            var dependencyObject = value as DependencyObject;

            if (dependencyObject != null)
            {
                // Returns null when the element is not a generated item container, which also
                // falls back to InBetweenValue.
                var itemsControl = ItemsControl.ItemsControlFromItemContainer(dependencyObject);

                if (itemsControl != null)
                {
                    // An item not found gives -1, which matches neither the first nor the last
                    // check.
                    int index = ItemIsUIContainer
                        ? itemsControl.Items.IndexOf(dependencyObject)
                        : itemsControl.ItemContainerGenerator.IndexFromContainer(dependencyObject);

                    if (index == 0)
                    {
                        return FirstValue;
                    }

                    // With one item, index 0 wins the check above, so a single item gets
                    // FirstValue, never LastValue.
                    if (index == itemsControl.Items.Count - 1)
                    {
                        return LastValue;
                    }

                    return InBetweenValue;
                }
            }

            // The middle value doubles as the fallback for values that cannot be placed in a list.
            return InBetweenValue;
        }

        /// <summary>
        /// This method is not implemented.
        /// </summary>
        /// <exception cref="NotImplementedException"></exception>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
