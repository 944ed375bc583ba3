using System.Windows.Controls;

namespace LorbeRel.Views.Servers.ServerList
{
    /// <summary>
    /// Interaction logic for ServerListView.xaml
    /// </summary>
    public partial class ServerListView : UserControl
    {
        /// <summary>
        /// The view of ServerListViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public ServerListView()
        {
            InitializeComponent();
        }
    }
}
