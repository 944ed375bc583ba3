using System.Windows;
using System.Windows.Controls;
using LorbeRel.Application.ViewModels.Settings.Connection;

namespace LorbeRel.Views.Settings.Connection
{
    /// <summary>
    /// Interaction logic for DnsSettingView.xaml
    /// </summary>
    public partial class DnsSettingView : UserControl
    {
        /// <summary>
        /// The view of DnsSettingViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public DnsSettingView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Saves the host slot the button sits under.
        /// </summary>
        private void OnSaveDnsHostsClick(object sender, RoutedEventArgs e)
        {
            ((DnsSettingViewModel)DataContext).SaveDnsHosts((DnsViewModel)((FrameworkElement)sender).DataContext);
        }
    }
}
