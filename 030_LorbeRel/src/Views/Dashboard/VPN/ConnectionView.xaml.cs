using System.Windows.Controls;

namespace LorbeRel.Views.Dashboard.VPN
{
    /// <summary>
    /// The view of ConnectionViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class ConnectionView : UserControl
    {
        public ConnectionView()
        {
            InitializeComponent();
        }
    }
}
