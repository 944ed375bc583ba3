/*
 * Caps integers shown through a binding: a value above MaxValue becomes text ending in a plus, and
 * any other integer passes through as the number itself.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace LorbeRel.Application.ViewModels.Servers.ServerList.Converters
{
    public class CappedNumberConverter : IValueConverter
    {
        public int MaxValue { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is int currentValue)
            {
                // The comparison is strictly greater, so with MaxValue 99 a value of 99 stays 99
                // while 150 becomes "99+".
                if (currentValue > MaxValue)
                {
                    return $"{MaxValue}+";
                }

                return currentValue;
            }

            // Input that is not an int falls back to its text, and null becomes an empty string.
            return value?.ToString() ?? string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
