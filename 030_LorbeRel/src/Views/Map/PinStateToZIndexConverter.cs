/*
 * Maps pin states to a stacking order, putting selected pins above highlighted ones and
 * highlighted ones above the rest, and maps the numbers back to states.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using LorbeRel.Core.Models.Map;

namespace LorbeRel.Views.Map
{
    public class PinStateToZIndexConverter: IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value throws on this unboxing cast instead of reaching the default case.
            var state = (PinStates)value;

            return state switch
            {
                PinStates.Highlighted => 1,
                PinStates.Selected => 2,
                _ => 0
            };
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var state = (int)value;

            // Any number other than 1 or 2, such as 5, maps back to Default.
            return state switch
            {
                0 => PinStates.Default,
                1 => PinStates.Highlighted,
                2 => PinStates.Selected,
                _ => PinStates.Default
            };
        }
    }
}
