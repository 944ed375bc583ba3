using System.Windows.Controls;

namespace LorbeRel.Views.Settings.VpnConnection
{
    /// <summary>
    /// The view of AutoConnectViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class AutoConnectView : UserControl
    {
        public AutoConnectView()
        {
            InitializeComponent();
        }
    }
}
