using System.Windows.Controls;

namespace LorbeRel.Views.SidePanel
{
    /// <summary>
    /// Interaction logic for SidePanelServersView.xaml
    /// </summary>
    public partial class SidePanelServersView : UserControl
    {
        /// <summary>
        /// The view of SidePanelServersViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public SidePanelServersView()
        {
            InitializeComponent();
        }
    }
}
