using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace LorbeRel.Application.Core.ViewModels.SecurityScore.Controls.ProgressRing
{
    /// <summary>
    /// Maps a radius size and an angle in degrees to a point on a circle centred at (64, 64),
    /// starting at the top and going clockwise. For example, height 58 at 90 degrees gives (122,
    /// 64), and at 180 degrees it gives (64, 122).
    /// </summary>
    public class AngleToPointConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Missing, short or wrongly typed input gives (0, 0) and does not throw.
            if (values == null || values.Length < 2)
            {
                return new Point(0.0, 0.0); // Return empty point.
            }

            if (values[0] is Size size && values[1] is double angle)
            { 
                double radius = size.Height; // We use the height because it's the inner-size radius and we don't want our point to exceed it bounds

                angle = angle == 360 ? 359.99 : angle; // For the last item (360 degrees [i.e. 2pi]), we lose precision and it doesn't draw, it returns 0
                var radians = angle * Math.PI / 180.0; // Convert angle to radians.
                var x = 64.0 + Math.Sin(radians) * radius; // Width and height (128), so radius is (128/2) == 64
                var y = 64.0 + (-Math.Cos(radians) * radius); // This equation + x, makes the direction start from top and go clockwise.

                return new Point(x, y);
            }
            else
            {
                return new Point(0.0, 0.0); // Return empty point.
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
