using System.Windows.Controls;

namespace LorbeRel.Views.Dashboard
{
    /// <summary>
    /// Interaction logic for DashboardContainerView.xaml
    /// </summary>
    public partial class DashboardContainerView : UserControl
    {
        /// <summary>
        /// The view of DashboardContainerViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public DashboardContainerView()
        {
            InitializeComponent();
        }
    }
}
