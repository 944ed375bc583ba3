/*
 * Converts a boolean into a pen line cap. True gives Round, and false, null or any non-boolean
 * gives Flat. The conversion works one way only: ConvertBack always throws NotSupportedException.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace LorbeRel.Application.ViewModels.SecurityScore.Controls.ProgressRing
{
    public class StrokeEndsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The pattern match sends boxed false, null and non-boolean values to the Flat branch.
            if (value is bool boolean && boolean)
            {
                return PenLineCap.Round;
            }

            return PenLineCap.Flat;
        }

        public object ConvertBack(object value, Type targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
