using System.Windows.Controls;

namespace LorbeRel.Views.Meshnet.InviteModals.AcceptInviteModal
{
    /// <summary>
    /// Interaction logic for MeshnetAcceptInviteModalView.xaml
    /// </summary>
    public partial class MeshnetAcceptInviteModalView : UserControl
    {
        /// <summary>
        /// The view of MeshnetAcceptInviteModalViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public MeshnetAcceptInviteModalView()
        {
            InitializeComponent();
        }
    }
}
