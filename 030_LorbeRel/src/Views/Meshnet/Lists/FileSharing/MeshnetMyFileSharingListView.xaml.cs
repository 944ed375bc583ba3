/*
 * Code-behind for this device list. Shown items are decided by the view model's UntypedFilter
 * through a collection view filter. The unlink, rename and details buttons each send their row's
 * MeshnetDeviceModel, taken from the button's DataContext, to the matching view model method.
 */
using System.Windows;
using System.Windows.Controls;
using LorbeRel.Application.ViewModels.Meshnet.Lists.FileSharing;
using LorbeRel.Application.ViewModels.Meshnet.Models;

namespace LorbeRel.Views.Meshnet.Lists.FileSharing
{
    /// <summary>
    /// The view of MeshnetMyFileSharingListViewModel; bound by Caliburn.Micro convention. Its buttons call the model's
    /// methods that take their row or a cancellation token.
    /// </summary>
    public partial class MeshnetMyFileSharingListView : UserControl
    {
        public MeshnetMyFileSharingListView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Called per item during filtering. Setting Accepted to false hides the item without
        /// removing it from the source collection.
        /// </summary>
        private void ShownDevice(object sender, System.Windows.Data.FilterEventArgs e) => e.Accepted = ((MeshnetMyFileSharingListViewModel)DataContext).UntypedFilter(e.Item);

        private async void UnlinkDevice_Click(object sender, RoutedEventArgs e)
        {
            await ((MeshnetMyFileSharingListViewModel)DataContext).UnlinkDevice((MeshnetDeviceModel)((FrameworkElement)sender).DataContext);
        }

        private async void RenameDevice_Click(object sender, RoutedEventArgs e)
        {
            await ((MeshnetMyFileSharingListViewModel)DataContext).RenameDevice((MeshnetDeviceModel)((FrameworkElement)sender).DataContext);
        }

        private async void SetupDeviceDetails_Click(object sender, RoutedEventArgs e)
        {
            await ((MeshnetMyFileSharingListViewModel)DataContext).SetupDeviceDetails((MeshnetDeviceModel)((FrameworkElement)sender).DataContext);
        }
    }
}
