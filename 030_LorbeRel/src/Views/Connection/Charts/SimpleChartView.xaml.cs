using System.Windows.Controls;

namespace LorbeRel.Views.Connection.Charts
{
    /// <summary>
    /// Interaction logic for SimpleChartView.xaml
    /// </summary>
    public partial class SimpleChartView : UserControl
    {
        /// <summary>
        /// The view of SimpleChartViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public SimpleChartView()
        {
            InitializeComponent();
        }
    }
}
