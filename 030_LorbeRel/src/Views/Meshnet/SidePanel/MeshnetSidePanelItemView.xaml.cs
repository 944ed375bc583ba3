using System.Windows.Controls;

namespace LorbeRel.Views.Meshnet.SidePanel
{
    /// <summary>
    /// Interaction logic for MeshnetSidePanelItemView.xaml
    /// </summary>
    public partial class MeshnetSidePanelItemView : UserControl
    {
        /// <summary>
        /// The view of MeshnetSidePanelItemViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public MeshnetSidePanelItemView()
        {
            InitializeComponent();
        }
    }
}
