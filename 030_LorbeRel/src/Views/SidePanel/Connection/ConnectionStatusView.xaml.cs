using System.Windows.Controls;

namespace LorbeRel.Views.SidePanel.Connection
{
    /// <summary>
    /// Interaction logic for ConnectionStatusView.xaml
    /// </summary>
    public partial class ConnectionStatusView : UserControl
    {
        /// <summary>
        /// The view of ConnectionStatusViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public ConnectionStatusView()
        {
            InitializeComponent();
        }
    }
}
