using System.Windows.Controls;

namespace LorbeRel.Views.Settings.Connection
{
    /// <summary>
    /// Interaction logic for TrustedWifiListItemView.xaml
    /// </summary>
    public partial class TrustedWifiListItemView : UserControl
    {
        /// <summary>
        /// The view of TrustedWifiListItemViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public TrustedWifiListItemView()
        {
            InitializeComponent();
        }
    }
}
