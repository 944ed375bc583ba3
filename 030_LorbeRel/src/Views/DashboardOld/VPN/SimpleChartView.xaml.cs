using System.Windows.Controls;

namespace LorbeRel.Views.DashboardOld.VPN
{
    /// <summary>
    /// The view of SimpleChartViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class SimpleChartView : UserControl
    {
        public SimpleChartView()
        {
            InitializeComponent();
        }
    }
}
