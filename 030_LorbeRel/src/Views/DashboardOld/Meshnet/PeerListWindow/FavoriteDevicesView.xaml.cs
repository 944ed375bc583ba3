using System.Windows.Controls;

namespace LorbeRel.Views.DashboardOld.Meshnet.PeerListWindow
{
    /// <summary>
    /// The view of FavoriteDevicesViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class FavoriteDevicesView : UserControl
    {
        public FavoriteDevicesView()
        {
            InitializeComponent();
        }
    }
}
