using System.Windows.Controls;

namespace LorbeRel.Views.Meshnet.InviteModals.InviteDeviceModal
{
    /// <summary>
    /// Interaction logic for MeshnetInviteDeviceModalView.xaml
    /// </summary>
    public partial class MeshnetInviteDeviceModalView : UserControl
    {
        /// <summary>
        /// The view of MeshnetInviteDeviceModalViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public MeshnetInviteDeviceModalView()
        {
            InitializeComponent();
        }
    }
}
