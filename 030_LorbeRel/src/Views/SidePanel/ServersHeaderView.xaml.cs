using System.Windows.Controls;

namespace LorbeRel.Views.SidePanel
{
    /// <summary>
    /// Interaction logic for ServersHeaderView.xaml
    /// </summary>
    public partial class ServersHeaderView : UserControl
    {
        /// <summary>
        /// The view of ServersHeaderViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public ServersHeaderView()
        {
            InitializeComponent();
        }
    }
}
