using System.Windows.Controls;

namespace LorbeRel.Views.Dashboard.Connection.States
{
    /// <summary>
    /// Interaction logic for DisconnectedWithTrustedNetworkView.xaml
    /// </summary>
    public partial class DisconnectedWithTrustedNetworkView : UserControl
    {
        /// <summary>
        /// The view of DisconnectedWithTrustedNetworkViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public DisconnectedWithTrustedNetworkView()
        {
            InitializeComponent();
        }
    }
}
