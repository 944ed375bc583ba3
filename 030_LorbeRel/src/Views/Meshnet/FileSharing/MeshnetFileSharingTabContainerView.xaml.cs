using System.Windows.Controls;

namespace LorbeRel.Views.Meshnet.FileSharing
{
    /// <summary>
    /// The view of MeshnetFileSharingTabContainerViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class MeshnetFileSharingTabContainerView : UserControl
    {
        public MeshnetFileSharingTabContainerView()
        {
            InitializeComponent();
        }
    }
}
