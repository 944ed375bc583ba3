using System.Windows.Controls;

namespace LorbeRel.Views.Meshnet.SidePanel
{
    /// <summary>
    /// Interaction logic for MeshnetDeviceSidePanelItemView.xaml
    /// </summary>
    public partial class MeshnetDeviceSidePanelItemView : UserControl
    {
        /// <summary>
        /// The view of MeshnetDeviceSidePanelItemViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public MeshnetDeviceSidePanelItemView()
        {
            InitializeComponent();
        }
    }
}
