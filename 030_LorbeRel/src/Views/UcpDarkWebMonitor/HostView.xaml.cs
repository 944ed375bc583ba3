using System.Windows.Controls;

namespace LorbeRel.Views.UcpDarkWebMonitor
{
    /// <summary>
    /// The view of HostViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class HostView : UserControl
    {
        public HostView()
        {
            InitializeComponent();
        }
    }
}
