using System.Windows.Controls;

namespace LorbeRel.Views.SidePanel
{
    /// <summary>
    /// Interaction logic for RecentConnectionsHeaderView.xaml
    /// </summary>
    public partial class RecentConnectionsHeaderView : UserControl
    {
        /// <summary>
        /// The view of RecentConnectionsHeaderViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public RecentConnectionsHeaderView()
        {
            InitializeComponent();
        }
    }
}
