using System.Windows.Controls;

namespace LorbeRel.Views.SidePanel
{
    /// <summary>
    /// Interaction logic for SidePanelElementsView.xaml
    /// </summary>
    public partial class SidePanelElementsView : UserControl
    {
        /// <summary>
        /// The view of SidePanelElementsViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public SidePanelElementsView()
        {
            InitializeComponent();
        }
    }
}
