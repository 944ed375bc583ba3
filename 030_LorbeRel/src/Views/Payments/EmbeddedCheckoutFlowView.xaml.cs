using System.Windows.Controls;

namespace LorbeRel.Views.Payments
{
    /// <summary>
    ///     Interaction logic for EmbeddedCheckoutFlowView.xaml
    /// </summary>
    public partial class EmbeddedCheckoutFlowView : UserControl
    {
        /// <summary>
        /// Hosts the embedded checkout steps; bound by Caliburn.Micro convention.
        /// </summary>
        public EmbeddedCheckoutFlowView()
        {
            InitializeComponent();
        }
    }
}
