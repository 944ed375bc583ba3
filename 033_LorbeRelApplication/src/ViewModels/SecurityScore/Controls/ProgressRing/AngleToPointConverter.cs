using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace LorbeRel.Application.ViewModels.SecurityScore.Controls.ProgressRing
{
    public class AngleToPointConverter : IMultiValueConverter
    {
        /// <summary>
        /// Converts angle and size to a point along the edge of a circle based on the angle.
        /// This point can be safely used for endpoints of an arc.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Fewer than two inputs, or inputs of the wrong type, give the origin (0,0) instead of
            // an exception.
            if (values == null || values.Length < 2)
            {
                return new Point(0, 0);
            }

            // The first parameter sent must be the canvas size, in order to allow for proper geometric calculations.
            if (values[0] is Size size)
            {
                if (values[1] is double angle)
                {
                    // The radius is the canvas Height only. Width is not used.
                    var radius = size.Height;
                    // Fixes the start point being mishandled on the progress ring arc when value is set to 360.
                    angle = angle != 360 ? angle : 359.99;
                    var value = angle * Math.PI / 180;
                    // The centre is fixed at (64,64), so it only fits a canvas of that size. Angle
                    // 0 is at the top and angles run clockwise: with radius 60, 90° gives (124,64)
                    // and 180° gives (64,124).
                    var x = 64 + Math.Sin(value) * radius;
                    var y = 64 + -Math.Cos(value) * radius;

                    return new Point(x, y);
                }
            }

            return new Point(0, 0);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
