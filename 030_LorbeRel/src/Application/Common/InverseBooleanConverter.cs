/*
 * Negates a boolean in both binding directions, so converting and then converting back returns the
 * original value. Non-bool input becomes UnsetValue through the base class.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace LorbeRel.Application.Common
{
    [ValueConversion(typeof(bool), typeof(bool))]
    public sealed class InverseBooleanConverter : ValueConverter<bool, bool>
    {
        protected override bool CoreConvert(bool value, Type targetType, object parameter, CultureInfo culture) => !value;

        protected override bool CoreConvertBack(bool value, Type targetType, object parameter, CultureInfo culture) => !value;
    }
}
