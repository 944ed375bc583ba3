using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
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

        private void ShownDevice(object sender, FilterEventArgs e) => e.Accepted = ((DeviceListViewModel)DataContext).UntypedFilter(e.Item);

        /// <summary>
        /// A device's row opens its details.
        /// </summary>
        private async void DeviceDetailsClicked(object sender, RoutedEventArgs e) =>
            await ((DeviceListViewModel)DataContext).SetupDeviceDetails((MeshnetDeviceModel)((FrameworkElement)sender).DataContext);
    }
}
