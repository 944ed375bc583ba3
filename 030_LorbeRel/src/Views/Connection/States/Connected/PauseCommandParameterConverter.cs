using System;
using System.Globalization;
using System.Windows.Data;
using LorbeRel.Application.ViewModels.Connection.States;
using LorbeRel.Core.Models.Analytics;

namespace LorbeRel.Views.Connection.States.Connected
{
    /// <summary>
    /// Builds the parameter of a Connected screen's pause command: a pause from the side panel for the
    /// converter parameter's minutes.
    /// </summary>
    public class PauseCommandParameterConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            new PauseCommandParameter(ConnectionSource.SidePanel, int.Parse((string)parameter, CultureInfo.InvariantCulture));

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }
}
