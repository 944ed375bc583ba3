using System.Windows.Controls;

namespace LorbeRel.Views.SecurityScore.Features
{
    /// <summary>
    /// The view of VpnConnectionViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class VpnConnectionView : UserControl
    {
        public VpnConnectionView()
        {
            InitializeComponent();
        }
    }
}
