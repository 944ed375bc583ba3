using System.Windows.Controls;

namespace LorbeRel.Views.Settings
{
    /// <summary>
    /// Interaction logic for DedicatedIpUpsellView.xaml
    /// </summary>
    public partial class DedicatedIpUpsellView : UserControl
    {
        /// <summary>
        /// The view of DedicatedIpUpsellViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public DedicatedIpUpsellView()
        {
            InitializeComponent();
        }
    }
}
