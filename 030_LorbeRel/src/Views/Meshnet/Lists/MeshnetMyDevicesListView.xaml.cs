using System.Windows;
using System.Windows.Controls;
using LorbeRel.Application.ViewModels.Meshnet.Lists;
using LorbeRel.Application.ViewModels.Meshnet.Models;

namespace LorbeRel.Views.Meshnet.Lists
{
    /// <summary>
    /// Interaction logic for MeshnetMyDevicesListView.xaml
    /// </summary>
    public partial class MeshnetMyDevicesListView : UserControl
    {
        /// <summary>
        /// The view of MeshnetMyDevicesListViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public MeshnetMyDevicesListView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A device's row opens its details.
        /// </summary>
        private async void DeviceDetailsClicked(object sender, RoutedEventArgs e) =>
            await ((DeviceListViewModel)DataContext).SetupDeviceDetails((MeshnetDeviceModel)((FrameworkElement)sender).DataContext);
    }
}
