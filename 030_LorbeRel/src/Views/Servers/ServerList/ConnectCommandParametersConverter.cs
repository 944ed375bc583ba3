using System;
using System.Globalization;
using System.Windows.Data;
using LorbeRel.Application.ViewModels.Servers.ServerList;
using LorbeRel.Application.ViewModels.Servers.ServerList.CommandParameters;
using LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;
using LorbeRel.Core.Models.Analytics;

namespace LorbeRel.Views.Servers.ServerList
{
    /// <summary>
    /// Builds the parameter of a server list row's command from the row's item, as a connect from
    /// the side panel; with the parameter "Popup", the parameter that opens the item's popup (which
    /// the list shows in its own place, so it takes no placement target).
    /// </summary>
    public class ConnectCommandParametersConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var target = value as IConnectionTarget;
            return "Popup".Equals(parameter)
                ? new ServerListViewModel.ShowConnectionPopupCommandParameters(target, ConnectionSource.SidePanel, null)
                : new ConnectCommandParameters(target, ConnectionSource.SidePanel);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }
}
