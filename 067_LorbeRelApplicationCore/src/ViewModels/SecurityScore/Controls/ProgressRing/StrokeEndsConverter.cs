/*
 * Binding converter that maps a bool to a line cap: true gives PenLineCap.Round, and false or any
 * non-bool value gives PenLineCap.Flat. ConvertBack throws NotSupportedException, so it suits
 * one-way bindings only.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace LorbeRel.Application.Core.ViewModels.SecurityScore.Controls.ProgressRing
{
    public class StrokeEndsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool showRoundCap)
            {
                return showRoundCap ? PenLineCap.Round : PenLineCap.Flat;
            }
            else
            {
                return PenLineCap.Flat;
            }
        }

        public object ConvertBack(object value, Type targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
