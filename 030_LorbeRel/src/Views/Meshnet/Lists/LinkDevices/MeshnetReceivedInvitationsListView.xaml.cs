using System.Windows.Controls;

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
    }
}
