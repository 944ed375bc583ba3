using System.Windows.Controls;

namespace LorbeRel.Views.Shell.ModularZones.Dashboard
{
    /// <summary>
    /// Interaction logic for DashboardZoneContentView.xaml
    /// </summary>
    public partial class DashboardZoneContentView : UserControl
    {
        /// <summary>
        /// The view of DashboardZoneContentViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public DashboardZoneContentView()
        {
            InitializeComponent();
        }
    }
}
