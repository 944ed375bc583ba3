using System.Windows.Controls;

namespace LorbeRel.Views.Settings.VpnConnection
{
    /// <summary>
    /// The view of TrustedNetworksViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class TrustedNetworksView : UserControl
    {
        public TrustedNetworksView()
        {
            InitializeComponent();
        }
    }
}
