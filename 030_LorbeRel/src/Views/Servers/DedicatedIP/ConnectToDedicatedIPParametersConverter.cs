using System;
using System.Globalization;
using System.Windows.Data;
using LorbeRel.Application.ViewModels.Servers.DedicatedIP;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models;
using LorbeRel.Core.Models.Analytics;

namespace LorbeRel.Views.Servers.DedicatedIP
{
    /// <summary>
    /// Builds the parameter of a dedicated IP row's connect from the row's server, with the
    /// converter parameter as the connection source (none where the panel names none).
    /// </summary>
    public class ConnectToDedicatedIPParametersConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            new ConnectToDedicatedIPParameters((Server)value, parameter as ConnectionSource?);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }
}
