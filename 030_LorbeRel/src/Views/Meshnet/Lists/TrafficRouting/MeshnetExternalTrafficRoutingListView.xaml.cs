/*
 * Code-behind for a device list with routing actions. A collection view filter defers each item's
 * visibility to the view model's UntypedFilter. Five click handlers read the clicked row's
 * MeshnetDeviceModel from the button's DataContext and await the view model's method for it:
 * unlink, rename, start routing, stop routing or set up details.
 */
using System.Windows;
using System.Windows.Controls;
using LorbeRel.Application.ViewModels.Meshnet.Lists.TrafficRouting;
using LorbeRel.Application.ViewModels.Meshnet.Models;

namespace LorbeRel.Views.Meshnet.Lists.TrafficRouting
{
    /// <summary>
    /// The view of MeshnetExternalTrafficRoutingListViewModel; bound by Caliburn.Micro convention. Its buttons call the model's
    /// methods that take their row or a cancellation token.
    /// </summary>
    public partial class MeshnetExternalTrafficRoutingListView : UserControl
    {
        public MeshnetExternalTrafficRoutingListView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs once per item when the list filters; the view model decides using the untyped item.
        /// </summary>
        private void ShownDevice(object sender, System.Windows.Data.FilterEventArgs e) => e.Accepted = ((MeshnetExternalTrafficRoutingListViewModel)DataContext).UntypedFilter(e.Item);

        private async void UnlinkDevice_Click(object sender, RoutedEventArgs e)
        {
            await ((MeshnetExternalTrafficRoutingListViewModel)DataContext).UnlinkDevice((MeshnetDeviceModel)((FrameworkElement)sender).DataContext);
        }

        private async void RenameDevice_Click(object sender, RoutedEventArgs e)
        {
            await ((MeshnetExternalTrafficRoutingListViewModel)DataContext).RenameDevice((MeshnetDeviceModel)((FrameworkElement)sender).DataContext);
        }

        /// <summary>
        /// Start and stop routing are separate handlers, each passing the row to its own view model
        /// method. The view itself never tracks which routing state is active.
        /// </summary>
        private async void StartRouting_Click(object sender, RoutedEventArgs e)
        {
            await ((MeshnetExternalTrafficRoutingListViewModel)DataContext).StartRouting((MeshnetDeviceModel)((FrameworkElement)sender).DataContext);
        }

        private async void StopRouting_Click(object sender, RoutedEventArgs e)
        {
            await ((MeshnetExternalTrafficRoutingListViewModel)DataContext).StopRouting((MeshnetDeviceModel)((FrameworkElement)sender).DataContext);
        }

        private async void SetupDeviceDetails_Click(object sender, RoutedEventArgs e)
        {
            await ((MeshnetExternalTrafficRoutingListViewModel)DataContext).SetupDeviceDetails((MeshnetDeviceModel)((FrameworkElement)sender).DataContext);
        }
    }
}
