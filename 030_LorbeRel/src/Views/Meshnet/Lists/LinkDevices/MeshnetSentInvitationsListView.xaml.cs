using System.Windows.Controls;

namespace LorbeRel.Views.Meshnet.Lists.LinkDevices
{
    /// <summary>
    /// Interaction logic for MeshnetSentInvitationsListView.xaml
    /// </summary>
    public partial class MeshnetSentInvitationsListView : UserControl
    {
        /// <summary>
        /// The view of MeshnetSentInvitationsListViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public MeshnetSentInvitationsListView()
        {
            InitializeComponent();
        }
    }
}
