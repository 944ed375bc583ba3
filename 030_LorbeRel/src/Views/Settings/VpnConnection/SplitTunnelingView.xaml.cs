using System.Windows;
using System.Windows.Controls;
using LorbeRel.Application.ViewModels.Settings.AppSelect;
using LorbeRel.Application.ViewModels.Settings.VpnConnection;

namespace LorbeRel.Views.Settings.VpnConnection
{
    /// <summary>
    /// The view of SplitTunnelingViewModel; bound by Caliburn.Micro convention. Its buttons call the model's
    /// methods that take their row or a cancellation token.
    /// </summary>
    public partial class SplitTunnelingView : UserControl
    {
        public SplitTunnelingView()
        {
            InitializeComponent();
        }

        private async void RemoveApp_Click(object sender, RoutedEventArgs e)
        {
            await ((SplitTunnelingViewModel)DataContext).RemoveApp((ProcessItemViewModel)((FrameworkElement)sender).DataContext);
        }
    }
}
