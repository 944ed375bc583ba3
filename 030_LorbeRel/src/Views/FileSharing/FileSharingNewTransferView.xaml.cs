using System.Windows;
using System.Windows.Controls;
using LorbeRel.Application.ViewModels.FileSharing;
using LorbeRel.Application.ViewModels.Meshnet.Models;

namespace LorbeRel.Views.FileSharing
{
    /// <summary>
    /// The view of FileSharingNewTransferViewModel; bound by Caliburn.Micro convention. Its row buttons
    /// call the model's send methods with their row's device.
    /// </summary>
    public partial class FileSharingNewTransferView : UserControl
    {
        public FileSharingNewTransferView()
        {
            InitializeComponent();
        }

        private async void SendFiles_Click(object sender, RoutedEventArgs e)
        {
            await ((FileSharingNewTransferViewModel)DataContext).SendFiles((MeshnetDeviceModel)((FrameworkElement)sender).DataContext);
        }

        private async void SendFolder_Click(object sender, RoutedEventArgs e)
        {
            await ((FileSharingNewTransferViewModel)DataContext).SendFolder((MeshnetDeviceModel)((FrameworkElement)sender).DataContext);
        }
    }
}
