using System;
using System.Globalization;
using System.Windows.Data;
using LorbeRel.Application.ViewModels.Servers.Recents;
using LorbeRel.Core.Models.Analytics;

namespace LorbeRel.Views.Servers.Recents
{
    /// <summary>
    /// Builds the parameter of a recents row's connect command from the row's entry, as a connect
    /// from the side panel's recent connections.
    /// </summary>
    public class RecentConnectParametersConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            new RecentsViewModel.ConnectCommandParameters((value as RecentsEntry)?.Recent, ConnectionSource.FsRecentConnections);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }
}
