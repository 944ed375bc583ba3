using System.Windows.Controls;

namespace LorbeRel.Views.Meshnet.InviteModals
{
    /// <summary>
    /// Interaction logic for MeshnetLearnMoreModalView.xaml
    /// </summary>
    public partial class MeshnetLearnMoreModalView : UserControl
    {
        /// <summary>
        /// The view of MeshnetLearnMoreModalViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public MeshnetLearnMoreModalView()
        {
            InitializeComponent();
        }
    }
}
