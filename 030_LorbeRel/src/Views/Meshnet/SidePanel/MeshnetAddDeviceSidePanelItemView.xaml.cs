using System.Windows.Controls;

namespace LorbeRel.Views.Meshnet.SidePanel
{
    /// <summary>
    /// Interaction logic for MeshnetAddDeviceSidePanelItemView.xaml
    /// </summary>
    public partial class MeshnetAddDeviceSidePanelItemView : UserControl
    {
        /// <summary>
        /// The view of MeshnetAddDeviceSidePanelItemViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public MeshnetAddDeviceSidePanelItemView()
        {
            InitializeComponent();
        }
    }
}
