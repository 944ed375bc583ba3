using System.Windows.Controls;

namespace LorbeRel.Views.Dashboard
{
    /// <summary>
    /// Interaction logic for OldDashboardContainerView.xaml
    /// </summary>
    public partial class OldDashboardContainerView : UserControl
    {
        /// <summary>
        /// The view of OldDashboardContainerViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public OldDashboardContainerView()
        {
            InitializeComponent();
        }
    }
}
