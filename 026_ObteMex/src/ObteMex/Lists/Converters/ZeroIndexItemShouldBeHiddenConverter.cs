/*
 * Multi-value converter that hides the first item of a collection. It expects the item in
 * values[0] and the collection in values[1].
 */
namespace ObteMex.Lists.Converters
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Data;

    /// <summary>
    /// Hides items with zero index. 
    /// </summary>
    public class ZeroIndexItemShouldBeHiddenConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // IndexOf compares with Equals, so an item that is missing gives -1 and stays visible,
            // while any item equal to the first element is hidden.
            var sections = ((IEnumerable)values[1]).Cast<object>().ToList();
            var currentItem = values[0];
            return sections.IndexOf(currentItem) == 0 ? Visibility.Hidden : Visibility.Visible;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
