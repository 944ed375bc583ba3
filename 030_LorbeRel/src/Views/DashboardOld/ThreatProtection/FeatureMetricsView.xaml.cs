using System.Windows.Controls;

namespace LorbeRel.Views.DashboardOld.ThreatProtection
{
    /// <summary>
    /// The view of FeatureMetricsViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class FeatureMetricsView : UserControl
    {
        public FeatureMetricsView()
        {
            InitializeComponent();
        }
    }
}
