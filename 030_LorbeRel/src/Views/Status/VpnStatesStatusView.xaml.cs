using System.Windows.Controls;

namespace LorbeRel.Views.Status
{
    /// <summary>
    /// The view of VpnStatesStatusViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class VpnStatesStatusView : UserControl
    {
        public VpnStatesStatusView()
        {
            InitializeComponent();
        }
    }
}
