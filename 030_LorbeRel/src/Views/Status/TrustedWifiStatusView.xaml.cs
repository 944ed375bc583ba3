using System.Windows.Controls;

namespace LorbeRel.Views.Status
{
    /// <summary>
    /// The view of TrustedWifiStatusViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class TrustedWifiStatusView : UserControl
    {
        public TrustedWifiStatusView()
        {
            InitializeComponent();
        }
    }
}
