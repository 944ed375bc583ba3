using System.Windows.Controls;

namespace LorbeRel.Views.Meshnet.LinkDevices
{
    /// <summary>
    /// Interaction logic for MeshnetLinkedDevicesMainView.xaml
    /// </summary>
    public partial class MeshnetLinkedDevicesMainView : UserControl
    {
        /// <summary>
        /// The view of MeshnetLinkedDevicesMainViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public MeshnetLinkedDevicesMainView()
        {
            InitializeComponent();
        }
    }
}
