using System.Windows.Controls;

namespace LorbeRel.Views.DashboardOld.VPN
{
    /// <summary>
    /// The view of ChartViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class ChartView : UserControl
    {
        public ChartView()
        {
            InitializeComponent();
        }
    }
}
