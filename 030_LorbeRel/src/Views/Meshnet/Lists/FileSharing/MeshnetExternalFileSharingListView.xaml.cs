/*
 * Code-behind for a list of devices. A collection view filter asks the view model's UntypedFilter
 * whether each item is shown. Three click handlers read the clicked row's MeshnetDeviceModel from
 * the button's DataContext. They pass it to the view model to unlink, rename or set up details.
 */
using System.Windows;
using System.Windows.Controls;
using LorbeRel.Application.ViewModels.Meshnet.Lists.FileSharing;
using LorbeRel.Application.ViewModels.Meshnet.Models;

namespace LorbeRel.Views.Meshnet.Lists.FileSharing
{
    /// <summary>
    /// The view of MeshnetExternalFileSharingListViewModel; bound by Caliburn.Micro convention. Its buttons call the model's
    /// methods that take their row or a cancellation token.
    /// </summary>
    public partial class MeshnetExternalFileSharingListView : UserControl
    {
        public MeshnetExternalFileSharingListView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs once per item whenever the collection view filters. The item reaches the view model
        /// untyped, because FilterEventArgs carries it as an object.
        /// </summary>
        private void ShownDevice(object sender, System.Windows.Data.FilterEventArgs e) => e.Accepted = ((MeshnetExternalFileSharingListViewModel)DataContext).UntypedFilter(e.Item);

        private async void UnlinkDevice_Click(object sender, RoutedEventArgs e)
        {
            await ((MeshnetExternalFileSharingListViewModel)DataContext).UnlinkDevice((MeshnetDeviceModel)((FrameworkElement)sender).DataContext);
        }

        private async void RenameDevice_Click(object sender, RoutedEventArgs e)
        {
            await ((MeshnetExternalFileSharingListViewModel)DataContext).RenameDevice((MeshnetDeviceModel)((FrameworkElement)sender).DataContext);
        }

        private async void SetupDeviceDetails_Click(object sender, RoutedEventArgs e)
        {
            await ((MeshnetExternalFileSharingListViewModel)DataContext).SetupDeviceDetails((MeshnetDeviceModel)((FrameworkElement)sender).DataContext);
        }
    }
}
