/*
 * Button clicks in the personal device list go to PersonalDevicesListViewModel: each handler reads
 * the row's MeshnetDeviceModel from the clicked element's inherited DataContext and awaits the
 * model method of the same name.
 */
using System.Windows;
using System.Windows.Controls;
using LorbeRel.Application.ViewModels.DashboardOld.Meshnet.PeerListWindow;
using LorbeRel.Application.ViewModels.Meshnet.Models;

namespace LorbeRel.Views.DashboardOld.Meshnet.PeerListWindow
{
    /// <summary>
    /// The view of PersonalDevicesListViewModel; bound by Caliburn.Micro convention. Its buttons call the model's
    /// methods that take their row or a cancellation token.
    /// </summary>
    public partial class PersonalDevicesListView : UserControl
    {
        public PersonalDevicesListView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// An async void handler returns no task, so a failure in the awaited call is raised on the
        /// UI dispatcher.
        /// </summary>
        private async void UnlinkDevice_Click(object sender, RoutedEventArgs e)
        {
            await ((PersonalDevicesListViewModel)DataContext).UnlinkDevice((MeshnetDeviceModel)((FrameworkElement)sender).DataContext);
        }

        private async void RenameDevice_Click(object sender, RoutedEventArgs e)
        {
            await ((PersonalDevicesListViewModel)DataContext).RenameDevice((MeshnetDeviceModel)((FrameworkElement)sender).DataContext);
        }

        /// <summary>
        /// The DataContext cast throws before the model is reached if the view is bound to another
        /// model type.
        /// </summary>
        private async void SetupDeviceDetails_Click(object sender, RoutedEventArgs e)
        {
            await ((PersonalDevicesListViewModel)DataContext).SetupDeviceDetails((MeshnetDeviceModel)((FrameworkElement)sender).DataContext);
        }
    }
}
