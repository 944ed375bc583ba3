using System.Windows.Controls;

namespace LorbeRel.Views.SidePanel
{
    /// <summary>
    /// Interaction logic for ServersView.xaml
    /// </summary>
    public partial class ServersView : UserControl
    {
        /// <summary>
        /// The view of ServersViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public ServersView()
        {
            InitializeComponent();
        }
    }
}
