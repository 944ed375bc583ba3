using System;
using System.Globalization;
using System.Windows.Data;

namespace LorbeRel.Application.ViewModels.SecurityScore.Controls.ProgressRing
{
    /// <summary>
    /// One-way converter used by the progress ring. It is true only for a double greater than 180,
    /// such as 180.5, so exactly 180 gives false. Any other value type also gives false.
    /// </summary>
    public class AngleToBoolConverter : IValueConverter
    {
        /// <summary>
        /// Converts an angle to a boolean indicating whether the angle is greater than 180.
        /// The angle is expected to be a double, and the result is a boolean.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is double angle)
            {
                return angle > 180;
            }

            return false;
        }

        // Converting a boolean back to an angle is not supported, as it's a one-way binding
        public object ConvertBack(object value, Type targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
