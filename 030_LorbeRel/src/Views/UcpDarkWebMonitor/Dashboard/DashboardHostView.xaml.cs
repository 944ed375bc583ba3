using System.Windows.Controls;

namespace LorbeRel.Views.UcpDarkWebMonitor.Dashboard
{
    /// <summary>
    /// The view of DashboardHostViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class DashboardHostView : UserControl
    {
        public DashboardHostView()
        {
            InitializeComponent();
        }
    }
}
