using System.Windows.Controls;

namespace LorbeRel.Views.DashboardOld.VPN.IPInfoStates
{
    /// <summary>
    /// The view of BaseIpInfoViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class BaseIpInfoView : UserControl
    {
        public BaseIpInfoView()
        {
            InitializeComponent();
        }
    }
}
