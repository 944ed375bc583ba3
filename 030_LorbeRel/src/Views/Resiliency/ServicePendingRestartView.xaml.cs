using System.Windows.Controls;

namespace LorbeRel.Views.Resiliency
{
    /// <summary>
    /// Interaction logic for ServicePendingRestartView.xaml
    /// </summary>
    public partial class ServicePendingRestartView : UserControl
    {
        /// <summary>
        /// The view of ServicePendingRestartViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public ServicePendingRestartView()
        {
            InitializeComponent();
        }
    }
}
