using System.Windows;
using System.Windows.Controls;
using LorbeRel.Application.ViewModels.DashboardOld.Meshnet;
using LorbeRel.Application.ViewModels.Meshnet.Models;

namespace LorbeRel.Views.DashboardOld.Meshnet
{
    /// <summary>
    /// The view of MeshnetFavoritePeersViewModel; bound by Caliburn.Micro convention. Its buttons call the model's
    /// methods that take their row or a cancellation token.
    /// </summary>
    public partial class MeshnetFavoritePeersView : UserControl
    {
        public MeshnetFavoritePeersView()
        {
            InitializeComponent();
        }

        private async void SendFiles_Click(object sender, RoutedEventArgs e)
        {
            await ((MeshnetFavoritePeersViewModel)DataContext).SendFiles((MeshnetDeviceModel)((FrameworkElement)sender).DataContext);
        }
    }
}
