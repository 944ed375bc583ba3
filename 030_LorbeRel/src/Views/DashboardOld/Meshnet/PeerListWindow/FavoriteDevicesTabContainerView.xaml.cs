using System.Windows.Controls;

namespace LorbeRel.Views.DashboardOld.Meshnet.PeerListWindow
{
    /// <summary>
    /// The view of FavoriteDevicesTabContainerViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class FavoriteDevicesTabContainerView : UserControl
    {
        public FavoriteDevicesTabContainerView()
        {
            InitializeComponent();
        }
    }
}
