using System.Windows.Controls;

namespace LorbeRel.Views.Meshnet.LinkDevices
{
    /// <summary>
    /// Interaction logic for MeshnetLinkedDevicesTabContainerView.xaml
    /// </summary>
    public partial class MeshnetLinkedDevicesTabContainerView : UserControl
    {
        /// <summary>
        /// The view of MeshnetLinkedDevicesTabContainerViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public MeshnetLinkedDevicesTabContainerView()
        {
            InitializeComponent();
        }
    }
}
