using System.Windows.Controls;

namespace LorbeRel.Views.Dashboard
{
    /// <summary>
    /// The view of DashboardOldContainerViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class DashboardOldContainerView : UserControl
    {
        public DashboardOldContainerView()
        {
            InitializeComponent();
        }
    }
}
