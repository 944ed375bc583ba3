using System.Windows.Controls;

namespace LorbeRel.Views.Settings.Connection
{
    /// <summary>
    /// Interaction logic for TrustedWifiView.xaml
    /// </summary>
    public partial class TrustedWifiView : UserControl
    {
        /// <summary>
        /// The view of TrustedWifiViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public TrustedWifiView()
        {
            InitializeComponent();
        }
    }
}
