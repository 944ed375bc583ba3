using System.Windows.Controls;

namespace LorbeRel.Views.DashboardOld.VPN.IPInfoStates
{
    /// <summary>
    /// The view of TrustedWifiIpInfoViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class TrustedWifiIpInfoView : UserControl
    {
        public TrustedWifiIpInfoView()
        {
            InitializeComponent();
        }
    }
}
