using System.Windows.Controls;

namespace LorbeRel.Views.SidePanel
{
    /// <summary>
    /// Interaction logic for SidePanelRecentMeshnetView.xaml
    /// </summary>
    public partial class SidePanelRecentMeshnetView : UserControl
    {
        /// <summary>
        /// The view of SidePanelRecentMeshnetViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public SidePanelRecentMeshnetView()
        {
            InitializeComponent();
        }
    }
}
