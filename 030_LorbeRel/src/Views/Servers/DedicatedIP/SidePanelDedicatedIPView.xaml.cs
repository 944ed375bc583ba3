using System.Windows.Controls;

namespace LorbeRel.Views.Servers.DedicatedIP
{
    /// <summary>
    /// Interaction logic for SidePanelDedicatedIPView.xaml
    /// </summary>
    public partial class SidePanelDedicatedIPView : UserControl
    {
        /// <summary>
        /// The view of SidePanelDedicatedIPViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public SidePanelDedicatedIPView()
        {
            InitializeComponent();
        }
    }
}
