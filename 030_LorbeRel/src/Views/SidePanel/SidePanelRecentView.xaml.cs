using System.Windows.Controls;

namespace LorbeRel.Views.SidePanel
{
    /// <summary>
    /// Interaction logic for SidePanelRecentView.xaml
    /// </summary>
    public partial class SidePanelRecentView : UserControl
    {
        /// <summary>
        /// The view of SidePanelRecentViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public SidePanelRecentView()
        {
            InitializeComponent();
        }
    }
}
