/*
 * Binding converter that returns true only when an angle in degrees is above 180, for example
 * false for 180 and true for 180.5; non-double input gives false, and converting back throws
 * NotSupportedException.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace LorbeRel.Application.Core.ViewModels.SecurityScore.Controls.ProgressRing
{
    public class AngleToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is double angle)
            {
                return angle > 180;
            }
            else
            {
                return false;
            }
        }

        public object ConvertBack(object value, Type targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
