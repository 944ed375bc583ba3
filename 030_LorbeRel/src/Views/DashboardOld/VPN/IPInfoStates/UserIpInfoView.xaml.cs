using System.Windows.Controls;

namespace LorbeRel.Views.DashboardOld.VPN.IPInfoStates
{
    /// <summary>
    /// The view of UserIpInfoViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class UserIpInfoView : UserControl
    {
        public UserIpInfoView()
        {
            InitializeComponent();
        }
    }
}
