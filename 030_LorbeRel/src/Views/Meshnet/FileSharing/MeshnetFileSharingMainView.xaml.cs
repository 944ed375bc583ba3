using System.Windows.Controls;

namespace LorbeRel.Views.Meshnet.FileSharing
{
    /// <summary>
    /// The view of MeshnetFileSharingMainViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class MeshnetFileSharingMainView : UserControl
    {
        public MeshnetFileSharingMainView()
        {
            InitializeComponent();
        }
    }
}
