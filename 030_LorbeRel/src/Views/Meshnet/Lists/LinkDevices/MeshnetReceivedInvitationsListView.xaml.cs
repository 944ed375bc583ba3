using System.Windows;
using System.Windows.Controls;
using LorbeRel.Application.ViewModels.Meshnet.Lists.LinkDevices;
using LorbeRel.Core.Models.Meshnet;

namespace LorbeRel.Views.Meshnet.Lists.LinkDevices
{
    /// <summary>
    /// Interaction logic for MeshnetReceivedInvitationsListView.xaml
    /// </summary>
    public partial class MeshnetReceivedInvitationsListView : UserControl
    {
        /// <summary>
        /// The view of MeshnetReceivedInvitationsListViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public MeshnetReceivedInvitationsListView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A received invite's row opens its accept dialog.
        /// </summary>
        private async void ViewInviteClicked(object sender, RoutedEventArgs e) =>
            await ((MeshnetReceivedInvitationsListViewModel)DataContext).ViewInvite((MeshnetInvitation)((FrameworkElement)sender).DataContext);
    }
}
