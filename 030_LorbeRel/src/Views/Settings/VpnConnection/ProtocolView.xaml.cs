using System.Windows.Controls;

namespace LorbeRel.Views.Settings.VpnConnection
{
    /// <summary>
    /// The view of ProtocolViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class ProtocolView : UserControl
    {
        public ProtocolView()
        {
            InitializeComponent();
        }
    }
}
