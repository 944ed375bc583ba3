using System.Windows.Controls;

namespace LorbeRel.Views.DashboardOld.Meshnet
{
    /// <summary>
    /// The view of FeatureListViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class FeatureListView : UserControl
    {
        public FeatureListView()
        {
            InitializeComponent();
        }
    }
}
