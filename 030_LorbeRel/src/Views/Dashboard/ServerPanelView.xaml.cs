using System.Windows.Controls;

namespace LorbeRel.Views.Dashboard
{
    /// <summary>
    /// Interaction logic for ServerPanelView.xaml
    /// </summary>
    public partial class ServerPanelView : UserControl
    {
        /// <summary>
        /// The view of ServerPanelViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public ServerPanelView()
        {
            InitializeComponent();
        }
    }
}
