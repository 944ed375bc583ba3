using System.Windows.Controls;

namespace LorbeRel.Views.Dialog
{
    /// <summary>
    /// Interaction logic for TrustNetworkDialogView.xaml
    /// </summary>
    public partial class TrustNetworkDialogView : UserControl
    {
        /// <summary>
        /// The view of TrustNetworkDialogViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public TrustNetworkDialogView()
        {
            InitializeComponent();
        }
    }
}
