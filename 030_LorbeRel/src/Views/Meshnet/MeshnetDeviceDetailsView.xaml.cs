using System.Windows.Controls;

namespace LorbeRel.Views.Meshnet
{
    /// <summary>
    /// Interaction logic for MeshnetDeviceDetailsView.xaml
    /// </summary>
    public partial class MeshnetDeviceDetailsView : UserControl
    {
        /// <summary>
        /// The view of MeshnetDeviceDetailsViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public MeshnetDeviceDetailsView()
        {
            InitializeComponent();
        }
    }
}
