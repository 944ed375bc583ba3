/*
 * One-way binding converter that yields true only for a string longer than one character: "ab"
 * gives true, while "a", empty or non-string input gives false.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace LorbeRel.Controls.Common;

public class MultiSymbolToBoolConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        => value is string s && s.Length > 1;

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        => throw new NotSupportedException();
}
